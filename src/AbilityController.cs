/*
 * Holds the shared state for readying and aiming a character's abilities. Initialize wires up the
 * sibling components and the level's cancel button. handleAbilityStart selects a usable ability
 * and places highlight indicators, canUseAbility tests a clicked cell against the selected
 * ability, and handleCancelAbility undoes the readying. The lock flags and targetCell are left for
 * subclasses to drive; EnemyAbilityController steps through them in its Update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class AbilityController : MonoBehaviour
{

    protected HighlightAbility highlightAbility;
    public Ability[] abilities;
    public bool isReadyingAbility = false;
    public Ability selectedAbility;
    public GridThing grid;
    public GameObject cancelAbilityButton;
    public string idleAnimationName;
    public float rotationSpeed = 10f;
    public Character character;
    public bool abilityExpended = false;
    protected MovementController movementController;
    /// <summary>
    /// Stage flags for the per-frame ability sequence; EnemyAbilityController sets and clears them
    /// in the order abilityLock, animationLock, animationLock2.
    /// </summary>
    public bool abilityLock;
    public bool animationLock;
    public bool animationLock2;
    public Vector2 targetCell;
    protected Character targetCharacter;

    /// <summary>
    /// Must run after the Character has filled its abilities array, because that array reference is
    /// taken over here rather than built.
    /// </summary>
    public virtual void Initialize(GridThing grid, string idleAnimationName)
    {
        movementController = GetComponent<MovementController>();
        character = GetComponent<Character>();
        this.grid = grid;
        abilities = character.abilities;
        isReadyingAbility = false;
        this.idleAnimationName = idleAnimationName;
        cancelAbilityButton = character.levelManager.cancelAbilityButton;
        highlightAbility = GetComponent<HighlightAbility>();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Requires selectedAbility to have been set by handleAbilityStart. Range is straight-line grid
    /// distance, so with range 2 a cell (1,1) away passes (about 1.41) but one (2,1) away fails
    /// (about 2.24). On success against a character it also stores that character in
    /// targetCharacter. An occupied cell with no character in characterGrid always fails.
    /// </summary>
    public virtual bool canUseAbility(Vector2 selectedCell)
    {
        int x = (int)selectedCell[0];
        int y = (int)selectedCell[1];

        Ability ability = selectedAbility;

        if (Vector2.Distance(selectedCell, GetComponent<Character>().posInGrid) > ability.range)
            return false;

        // if it's an empty cell
        if (!grid.occupiedCells[x][y])
        {
            if (ability.canTargetEmpty)
                return true;
        }
        // else it's a character
        else if(grid.characterGrid[x][y] != null)
        {
            if (ability.isValidTarget(grid.characterGrid[x][y]))
            {
                //If there is no obstruction
                if (!(ability.isPathToTargetObstructed(grid.gridIndexToWorldPosition(character.posInGrid, Vector3.zero), grid.gridIndexToWorldPosition(grid.characterGrid[x][y].posInGrid, Vector3.zero), grid)))
                {
                    targetCharacter = grid.characterGrid[x][y];
                    return true;
                }
            }
        }

        return false;
    }

    // Update is called once per frame
    public void Update()
    {

    }

    public void TriggerTargetDamageAnimation()
    {
        targetCharacter.playTakeDamageAnimation();
    }

    public void showCancelAbilityButton()
    {
        cancelAbilityButton.SetActive(true);
    }

    public void hideCancelAbilityButton()
    {
        cancelAbilityButton.SetActive(false);
    }

    public void handleCancelAbility()
    {
        isReadyingAbility = false;
        hideCancelAbilityButton();
        highlightAbility.clear();
    }

    /// <summary>
    /// The indicators are cleared in every case; if the ability is not usable, nothing else
    /// changes.
    /// </summary>
    public virtual void handleAbilityStart(int abilityIndex)
    {
        highlightAbility.clear();

        if (abilities[abilityIndex].isUsable())
        {
            isReadyingAbility = true;
            selectedAbility = abilities[abilityIndex];

            highlightAbility.placeIndicators();
        }
    }

    /// <summary>
    /// Presets targetCharacter so the indicators and later steps start with a known target.
    /// </summary>
    public virtual void handleAbilityStart(Ability ability, Character targetCharacter)
    {
        highlightAbility.clear();

        if (ability.isUsable())
        {
            this.targetCharacter = targetCharacter;

            isReadyingAbility = true;
            selectedAbility = ability;

            highlightAbility.placeIndicators();
        }
    }

}

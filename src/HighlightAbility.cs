/*
 * Shows the reach of the ability that the AbilityController has selected, by placing one marker
 * object on each grid cell within range. placeIndicators sorts each in-range cell into one of
 * three lists: usable, useless (empty but the ability needs a target) or not usable. It spawns the
 * matching prefab there. clear destroys every spawned marker and empties the lists. Update calls
 * clear every frame once it is not this character's turn or the ability has been spent, so markers
 * never outlive the turn. placeIndicators needs Start to have run and an ability to be selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighlightAbility : MonoBehaviour
{
    private Character character;
    private GridThing grid;
    /// <summary>
    /// Prefabs set in the Unity inspector; one copy of the matching prefab is spawned per
    /// highlighted cell.
    /// </summary>
    public GameObject canUseAbilityIndicatorPrefab;
    public GameObject cannotUseAbilityIndicatorPrefab;
    public GameObject uselessAbilityIndicatorPrefab;

    /// <summary>
    /// The lists own the spawned markers; only clear destroys them.
    /// </summary>
    private List<GameObject> canUseAbilityIndicators;
    private List<GameObject> cannotUseAbilityIndicators;
    private List<GameObject> uselessAbilityIndicators;

    private AbilityController abControl;

    // Start is called before the first frame update
    void Start()
    {
        character = GetComponent<Character>();
        abControl = GetComponent<AbilityController>();

        // Needs a scene object tagged "Environment" carrying a GridThing.
        grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();

        canUseAbilityIndicators = new List<GameObject>();
        cannotUseAbilityIndicators = new List<GameObject>();
        uselessAbilityIndicators = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame while the condition holds; with empty lists clear does no work.
        if (!character.isMyTurn || abControl.abilityExpended) {
            clear();
        }
    }

    public void clear() {
        for(int i = 0; i < cannotUseAbilityIndicators.Count; i++) {
            Destroy(cannotUseAbilityIndicators[i]);
        }

        // The list is emptied after destroying so no destroyed objects stay referenced.
        cannotUseAbilityIndicators.Clear();

        for (int i = 0; i < canUseAbilityIndicators.Count; i++) {
            Destroy(canUseAbilityIndicators[i]);
        }

        canUseAbilityIndicators.Clear();

        for (int i = 0; i < uselessAbilityIndicators.Count; i++) {
            Destroy(uselessAbilityIndicators[i]);
        }

        uselessAbilityIndicators.Clear();
    }

    public void placeIndicators() {
        // There is no null check, so an ability must already be selected when this is called.
        Ability a = abControl.selectedAbility;
        int r = a.range;

        Vector2 charPos = GetComponent<Character>().posInGrid;

        // Square bounds may fall off the grid; e.g. r=2 at (1,1) gives x from -1 to 3, and the
        // checks below drop -1.
        int xMin = (int)charPos[0] - r;
        int xMax = (int)charPos[0] + r;

        int yMin = (int)charPos[1] - r;
        int yMax = (int)charPos[1] + r;

        for(int x = xMin; x <= xMax; x++) {
            if(x >= 0 && x < grid.num_cells_wide) {
                for(int y = yMin; y <= yMax; y++) {
                    // Euclidean filter, so diagonal corners drop out: at range 1 only the centre
                    // and four orthogonal cells stay.
                    if(y >= 0 && y < grid.num_cells_long && !(Vector2.Distance(charPos, new Vector2(x, y)) > a.range)) {
                        // Checked in order: a valid, unobstructed character is usable; an empty
                        // cell is usable only if the ability may target empty cells, or else
                        // useless; anything left (blocked line, invalid target, occupied cell
                        // without a character) is not usable.
                        if(grid.characterGrid[x][y] != null && a.isValidTarget(grid.characterGrid[x][y]) 
                            && !a.isPathToTargetObstructed(character.transform.position, grid.gridIndexToWorldPosition(new Vector2(x, y), Vector3.zero), grid)) {
                            canUseAbilityIndicators.Add(Instantiate(canUseAbilityIndicatorPrefab));
                            canUseAbilityIndicators[canUseAbilityIndicators.Count - 1].transform.position = grid.gridIndexToWorldPosition(new Vector2(x, y), transform.position);
                        } else if (a.canTargetEmpty && !grid.occupiedCells[x][y]) {
                            canUseAbilityIndicators.Add(Instantiate(canUseAbilityIndicatorPrefab));
                            canUseAbilityIndicators[canUseAbilityIndicators.Count - 1].transform.position = grid.gridIndexToWorldPosition(new Vector2(x, y), transform.position);
                        } else if (!a.canTargetEmpty && !grid.occupiedCells[x][y]) {
                            uselessAbilityIndicators.Add(Instantiate(uselessAbilityIndicatorPrefab));
                            uselessAbilityIndicators[uselessAbilityIndicators.Count - 1].transform.position = grid.gridIndexToWorldPosition(new Vector2(x, y), transform.position);
                        } else {
                            cannotUseAbilityIndicators.Add(Instantiate(cannotUseAbilityIndicatorPrefab));
                            cannotUseAbilityIndicators[cannotUseAbilityIndicators.Count - 1].transform.position = grid.gridIndexToWorldPosition(new Vector2(x, y), transform.position);
                        }
                    }
                }
            }
        }
    }
}

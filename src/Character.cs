/*
 * Holds a unit's grid position, health, team and abilities, and drives its death and its turn
 * light. Initialize sets the position first, then initialises MovementController, builds the
 * abilities, initialises AbilityController and spawns the health display. That order matters
 * because both controllers read posInGrid and abilities from this component. Update detects death
 * once, and kill frees the grid slot the unit held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public abstract class Character : MonoBehaviour
{
    public Vector2 posInGrid;
    public int max_movement = 10;
    public int max_health;
    public int health = 3;
    public int characterID;
    public int teamID;
    public string characterName = "Character";
    public bool isMyTurn;
    public bool isTargetable = true;
    public bool isAlive = true;
    public Ability[] abilities;
    public MovementController movementController;
    public GameObject HeartsCanvas;
    public GameObject HeartsCanvasPrefab;
    public Transform HeartsCanvasAnchor;
    public Transform projectileAnchor;
    public GridThing grid;
    public LevelManager levelManager;

    protected bool isDyingFromLava = false;
    public bool isDeathFinished;

    /// <summary>
    /// health is set to max_health here, so the field default of 3 only applies to a character that
    /// is never initialised.
    /// </summary>
    public virtual void Initialize(LevelManager levelManager, int max_health, int characterID, int teamID, GridThing grid, Vector2 initialPos, string idleAnimationName)
    {
        posInGrid = initialPos;
        this.levelManager = levelManager;
        movementController = GetComponent<MovementController>();
        GetComponent<MovementController>().Initialize(grid);
        this.grid = grid;
        this.max_health = max_health;
        this.health = max_health;
        this.characterID = characterID;
        this.teamID = teamID;

        abilities = new Ability[3];
        abilities[0] = new MeleeAbility(this, "Attack");
        abilities[1] = new HealAbility(this, "Heal");
        // The ability set is fixed: melee, heal, and a push with pushAmount 3 and pushDamage 1,
        // which is the parameter order SuperPushFinishAbility passes to the same constructor.
        abilities[2] = new PushAbility(this, 3, 1, "Push");

        GetComponent<AbilityController>().Initialize(grid, idleAnimationName);

        // The display is parented to this character so it follows it, then moved to the anchor's
        // position.
        HeartsCanvas = Instantiate(HeartsCanvasPrefab, this.transform);
        HeartsCanvas.transform.position = HeartsCanvasAnchor.position;
        HeartsCanvas.GetComponent<HeartsCanvasController>().Initialize(max_health, 10f);
    }

    public virtual void Initialize(LevelManager levelManager, int max_health, int characterID, int teamID, GridThing grid, Vector2 initialPos, string idleAnimationName, string characterName)
    {
        Initialize(levelManager, max_health, characterID, teamID, grid, initialPos, idleAnimationName);

        this.characterName = characterName;
    }

    public virtual void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos)
    {
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// isDeathFinished lets each death branch fire only once. kill sets health to 0, so after a
    /// lava death the health branch is kept from firing by the same flag.
    /// </summary>
    public void Update()
    {
        // A lava death runs once, like the death below, with its own animation.
        if(isDyingFromLava && !isDeathFinished)
        {
            this.kill();

            isDeathFinished = true;

            playLavaDeathAnimation();
        }
        else if (health <= 0 && !isDeathFinished)
        {
            this.kill();

            isDeathFinished = true;

            playDeathAnimation();
        }


        // Requires a Light component on the same object; it is lit only during this character's
        // turn.
        if(isMyTurn){
            this.gameObject.GetComponent<Light>().intensity = 10;
        }
        else{
            this.gameObject.GetComponent<Light>().intensity = 0;
        }

    }

    public void startTurn()
    {
        isMyTurn = true;
        // Cooldowns tick once per turn start, and abilityExpended is reset so each turn begins
        // with it false.
        updateAbilityCooldowns();
        GetComponent<AbilityController>().abilityExpended = false;

        
    }

    public void playTakeDamageAnimation()
    {
        GetComponent<Animator>().SetTrigger("TakeDamageTrigger");

    }

    public void playDeathAnimation()
    {
        GetComponent<Animator>().SetTrigger("DeathTrigger");
    }

    public void playLavaDeathAnimation()
    {
        GetComponent<Animator>().SetTrigger("LavaTrigger");
    }

    public void updateState()
    {
        HeartsCanvas.GetComponent<HeartsCanvasController>().updateState(health);
    }

    public void updateAbilityCooldowns()
    {
        for(int i = 0; i < abilities.Length; i++)
        {
            abilities[i].updateCooldown();
        }
    }

    public void startLavaDeath()
    {
        isDyingFromLava = true;
    }

    public void kill()
    {
        health = 0;

        isAlive = false;

        Vector2 pos = posInGrid;

        // On a lava death only characterGrid is cleared and occupiedCells stays true, so the
        // pathfinding searches in MovementController keep treating that cell as blocked.
        if (!isDyingFromLava)
        {
            grid.occupiedCells[(int)pos.x][(int)pos.y] = false;
        }

        grid.characterGrid[(int)pos.x][(int)pos.y] = null;

        HeartsCanvas.SetActive(false);
    }
}

/*
 * Sets up the warrior with 3 health and three abilities: a melee attack, a heal and a push built
 * with arguments 2 and 1, where the knight's push uses 1 and 1. Initialize wires in the level
 * manager, grid and both controllers, and spawns a health bar sized to max_health. Per-frame
 * behaviour is Character's Update.
 */
using Image = UnityEngine.UI.Image;
using UnityEngine;

public class WarriorCharacter : Character
{
    public AbilityController ab;

    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos) {
        characterName = "Warrior";
        posInGrid = initialPos;

        this.levelManager = levelManager;
        movementController = GetComponent<MovementController>();
        // The movement controller gets the grid before the grid field is stored here; its setup
        // takes the grid as a parameter.
        GetComponent<MovementController>().Initialize(grid);
        this.grid = grid;

        max_health = 3;

        health = max_health;

        this.teamID = teamID;

        abilities = new Ability[3];
        abilities[0] = new MeleeAbility(this, "Attack");
        abilities[1] = new HealAbility(this, "Heal");
        abilities[2] = new PushAbility(this, 2, 1, "Push");

        ab = GetComponent<AbilityController>();
        // The same idle state name as the knight is used for the ability controller.
        ab.Initialize(grid, "Warrior_Idle");

        //adding a healthbar
        HeartsCanvas = Instantiate(HeartsCanvasPrefab, transform);
        HeartsCanvas.transform.position = HeartsCanvasAnchor.position;
        // Built after max_health is set, so the bar shows the full 3 health.
        HeartsCanvas.GetComponent<HeartsCanvasController>().Initialize(max_health, 10);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}

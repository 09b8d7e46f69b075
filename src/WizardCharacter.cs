/*
 * Sets up a wizard with 3 health and three abilities on a grid team, then leaves each frame's work
 * to the base character.
 */
using UnityEngine;

public class WizardCharacter : Character
{

    // Components
    public AbilityController ab;
    
    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos)
    {
        characterName = "Wizard";

        max_health = 3;
        // Health starts full, so a newly initialized wizard has 3 of 3.
        health = max_health;
        posInGrid = initialPos;

        this.levelManager = levelManager;
        this.grid = grid;
        this.teamID = teamID;

        movementController = GetComponent<MovementController>();
        // Runs after this.grid is assigned, so movement uses the same grid as the character.
        GetComponent<MovementController>().Initialize(grid);

        //Initialize abilities
        abilities = new Ability[3];
        // Slots are fixed by index: melee at 0, heal at 1, fireball at 2.
        abilities[0] = new MeleeAbility(this, "Attack");
        abilities[1] = new HealAbility(this, 2, 3, 2, 3, "Heal");
        abilities[2] = new FireballAbility(this);

        ab = GetComponent<AbilityController>();
        GetComponent<AbilityController>().Initialize(grid, "Warrior_Idle");

        HeartsCanvas = Instantiate(HeartsCanvasPrefab, transform);
        HeartsCanvas.transform.position = HeartsCanvasAnchor.position;
        // The hearts display receives max_health, so changing it above also changes the display's
        // maximum.
        HeartsCanvas.GetComponent<HeartsCanvasController>().Initialize(max_health, 10f);

    }

    private void Update()
    {
        // Keeps the base Character's per-frame behaviour running, because this Update replaces the
        // base one.
        base.Update();
    }
}

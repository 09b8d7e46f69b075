/*
 * Sets up the knight, a character with 3 health and three abilities: an attack built from a
 * PushAbility, a heal and a push. Initialize wires in the level manager, grid, movement and
 * ability controllers. It then spawns a health bar above the character. Per-frame behaviour is
 * only Character's Update.
 */
using Image = UnityEngine.UI.Image;
using UnityEngine;

public class KnightCharacter : Character
{
    public AbilityController ab;

    /// <summary>
    /// Must run before the character is used, since it creates the abilities and initializes both
    /// controllers.
    /// </summary>
    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos) {
        characterName = "Knight";
        max_health = 3;
        health = max_health;
        posInGrid = initialPos;

        this.levelManager = levelManager;
        this.grid = grid;
        this.teamID = teamID;

        movementController = GetComponent<MovementController>();
        GetComponent<MovementController>().Initialize(grid);

        abilities = new Ability[3];
        abilities[0] = new PushAbility(this, 1, 1, "Attack");
        abilities[1] = new HealAbility(this, "Heal");
        abilities[2] = new PushAbility(this, 1, 1, "Push");

        // Turns the first PushAbility into the basic attack by setting 1 damage, its name and the
        // AttackTrigger animation after construction.
        abilities[0].damage = 1;
        abilities[0].abilityName = "Attack";
        abilities[0].animationTriggerName = "AttackTrigger";

        ab = GetComponent<AbilityController>();
        // The idle state name given here is "Warrior_Idle", shared with the warrior.
        ab.Initialize(grid, "Warrior_Idle");

        //adding a healthbar
        HeartsCanvas = Instantiate(HeartsCanvasPrefab, transform);
        HeartsCanvas.transform.position = HeartsCanvasAnchor.position;
        // The health bar is sized from max_health, so it must be set after max_health.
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

/*
 * Sets up the basic skeleton enemy with 3 health and two abilities, a melee attack at index 0 and
 * a push at index 1. EnemyCharacter's AI tries indices from 2 and then index 0, so on its own turn
 * only the melee attack or a walk toward the nearest enemy is chosen. Update runs EnemyCharacter's
 * state machine unchanged.
 */
using UnityEngine;

public class SkeletonCharacter : EnemyCharacter
{
    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos) {
        posInGrid = initialPos;
        characterName = "Skeleton";
        this.levelManager = levelManager;

        movementController = GetComponent<MovementController>();
        GetComponent<MovementController>().Initialize(grid);
        this.grid = grid;

        max_health = 3;

        health = max_health;

        this.characterID = characterID;
        this.teamID = teamID;

        // Index order matters: the AI falls back to abilities[0] after trying indices 2 and up.
        abilities = new Ability[2];
        abilities[0] = new MeleeAbility(this, "Attack");
        abilities[1] = new PushAbility(this, 1, 1, "Push");

        // The reference must be cached for the state machine's ability phase to call it.
        GetComponent<AbilityController>().Initialize(grid, "Skeleton_Idle");
        abilityController = GetComponent<AbilityController>();

        //adding a healthbar
        HeartsCanvas = Instantiate(HeartsCanvasPrefab, transform);
        HeartsCanvas.transform.position = HeartsCanvasAnchor.position;
        HeartsCanvas.GetComponent<HeartsCanvasController>().Initialize(max_health, 10);

    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
}

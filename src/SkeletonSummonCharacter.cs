/*
 * Sets up a summoning skeleton enemy with 3 health and one ability, a summon built from the level
 * manager's skeletonPrefab. With a single ability the AI skips its index-2 loop, so each turn it
 * tries the summon on the lowest-health valid target or walks toward the nearest enemy. Update
 * runs EnemyCharacter's state machine.
 */
using UnityEngine;

public class SkeletonSummonCharacter : EnemyCharacter
{
    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos) {
        posInGrid = initialPos;
        this.levelManager = levelManager;

        movementController = GetComponent<MovementController>();
        GetComponent<MovementController>().Initialize(grid);
        this.grid = grid;

        max_health = 3;

        health = max_health;

        this.characterID = characterID;
        this.teamID = teamID;

        abilities = new Ability[1];
        // skeletonPrefab is read from the level manager here, so it must be set before Initialize
        // runs.
        abilities[0] = new SummonAbility(this, levelManager.skeletonPrefab, 4);

        GetComponent<AbilityController>().Initialize(grid, "Skeleton_Idle");
        // Cached for the state machine's ability phase.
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

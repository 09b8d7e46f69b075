/*
 * Sets up a skeleton enemy with 2 health and three abilities. Because the AI tries index 2 first,
 * it prefers the fireball when it can reach a target. It then falls back to the melee attack and
 * finally walks toward the nearest enemy. The push at index 1 is never chosen by the AI. Update
 * just runs EnemyCharacter's state machine.
 */
using UnityEngine;

public class SkeletonFireballCharacter : EnemyCharacter
{
    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos) {
        posInGrid = initialPos;
        characterName = "Fire Skelly";
        this.levelManager = levelManager;

        movementController = GetComponent<MovementController>();
        GetComponent<MovementController>().Initialize(grid);
        this.grid = grid;

        max_health = 2;

        health = max_health;

        this.characterID = characterID;
        this.teamID = teamID;

        abilities = new Ability[3];
        abilities[0] = new MeleeAbility(this, "Attack");
        abilities[1] = new PushAbility(this, 1, 1, "Push");
        // Put at index 2 so EnemyCharacter's ability loop checks it before the melee fallback.
        abilities[2] = new FireballAbility(this);

        GetComponent<AbilityController>().Initialize(grid, "Skeleton_Idle");
        // Cached for the state machine's ability phase, which calls it without a null check.
        abilityController = GetComponent<AbilityController>();

        //adding a healthbar
        HeartsCanvas = Instantiate(HeartsCanvasPrefab, transform);
        HeartsCanvas.transform.position = HeartsCanvasAnchor.position;
        HeartsCanvas.GetComponent<HeartsCanvasController>().Initialize(max_health, 10);
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }
}

/*
 * The ability list has a single SummonAbility, so the decision step can only summon on a target
 * chosen by the lowest-health search or walk toward the nearest enemy. Its state machine keeps
 * EnemyCharacter's phases and field use: thinking pause, move, fire ability, end turn on free turn
 * lock. When there is nothing to do, it also treats an empty path as no path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Summoning foe with 6 health. Its Update runs Character's per-frame work, then its own copy of
/// the turn state machine.
/// </summary>
public class PlagueDoctorCharacter : EnemyCharacter
{
    /// <summary>
    /// Sets up grid, controllers and abilities; it must run before Update, which uses
    /// movementController and abilityController.
    /// </summary>
    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos) {
        posInGrid = initialPos;
        this.levelManager = levelManager;

        movementController = GetComponent<MovementController>();
        GetComponent<MovementController>().Initialize(grid);
        this.grid = grid;

        // Health is filled to max after max_health is set, so the character starts at full health.
        max_health = 6;

        health = max_health;

        this.characterID = characterID;
        this.teamID = teamID;

        abilities = new Ability[1];
        // The summon is made from the level manager's skeletonPrefab, so that prefab must be set
        // before Initialize.
        abilities[0] = new SummonAbility(this, levelManager.skeletonPrefab, 4);

        // The reference is cached after initialization; Update's middle phase calls it without a
        // null check.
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
        // Character's Update, not EnemyCharacter's, so the state machine runs once a frame.
        ((Character)this).Update();

        // Final phase: the ability finished and released the turn lock, so the flags and timer are
        // reset and the turn is handed back.
        if (isMyTurn && actionInitiated && !LevelManager.turnLock) {
            timer = 0.0f;

            actionInitiated = false;
            movementInitiated = false;
            isMyTurn = false;

            return;
        }

        // Middle phase: fires the summon once the movement controller has released movementLock.
        if (isMyTurn && movementInitiated && !actionInitiated && !movementController.movementLock) {
            if (selectedAbility != null) {
                abilityController.handleAbilityStart(selectedAbility, targetCharacter);
            }

            actionInitiated = true;
            return;
        }

        // First phase: waits out thinkingTime, then decides.
        if (isMyTurn && isAlive && !movementInitiated && !actionInitiated && !LevelManager.turnLock) {
            if (timer < thinkingTime) {
                timer += Time.deltaTime;
                return;
            } else {
                bool canAttack;
                List<Vector2> path;

                // With a single ability this loop never runs, so the summon at index 0 is the only
                // ability tried.
                for (int i = 2; i < abilities.Length; i++) {
                    findAbilityOnLowestHealthCharacter(levelManager.characters, abilities[i], out canAttack, out path, out targetCharacter);

                    if (canAttack && path != null && targetCharacter != null) {
                        selectedAbility = abilities[i];

                        movementController.startMove(path[path.Count - 1]);
                        movementController.setPath(path);

                        movementInitiated = true;

                        return;
                    }
                }

                // Whether the summon can target someone is decided by SummonAbility.isValidTarget
                // and isUsable.
                findAbilityOnLowestHealthCharacter(levelManager.characters, abilities[0], out canAttack, out path, out targetCharacter);

                if (canAttack) {
                    selectedAbility = abilities[0];

                    if (path.Count > 1) {
                        movementController.startMove(path[path.Count - 1]);
                        movementController.setPath(path);
                    }

                    movementInitiated = true;

                    return;
                }
                

                findPathToClosestEnemy(levelManager.characters, out path);

                // An empty path also ends the turn here, which keeps path[path.Count - 1] from
                // indexing an empty list.
                if (path == null || path.Count == 0) {
                    actionInitiated = true;
                    return;
                }

                selectedAbility = null;

                movementController.startMove(path[path.Count - 1]);
                movementController.setPath(path);

                movementInitiated = true;
            }
        }
    }

}

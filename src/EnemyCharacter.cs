/*
 * Runs an AI character's turn as a per-frame state machine built on the flags actionInitiated and
 * movementInitiated. While it is this character's turn, Update first counts timer up to
 * thinkingTime. It then picks a plan: the first ability from index 2 upward that reaches the
 * lowest-health valid target, else abilities[0], else a walk toward the nearest enemy. It starts
 * the move along the chosen path. When movementController.movementLock clears, it starts the
 * selected ability. When LevelManager.turnLock clears, it resets the flags and timer and sets
 * isMyTurn to false.
 */
using System.Collections.Generic;
using UnityEngine;
using Image = UnityEngine.UI.Image;

public abstract class EnemyCharacter : Character
{
    /// <summary>
    /// Null marks a move-only turn, in which the second phase skips handleAbilityStart and only
    /// ends the turn.
    /// </summary>
    protected Ability selectedAbility;
    /// <summary>
    /// Filled through the out parameter of findAbilityOnLowestHealthCharacter, which sets it to
    /// null whenever no target is found.
    /// </summary>
    protected Character targetCharacter;
    /// <summary>
    /// Assigned by the subclasses' Initialize; Update calls it without a null check once movement
    /// is done.
    /// </summary>
    protected AbilityController abilityController;

    /// <summary>
    /// The two flags form three phases: both false means thinking, movementInitiated alone means
    /// moving, and both true means waiting for the ability and turn lock to finish.
    /// </summary>
    protected bool actionInitiated = false;
    protected bool movementInitiated = false;

    /// <summary>
    /// Seconds of pause before the character decides, so its turn is visible to the player.
    /// </summary>
    protected float thinkingTime = 2.0f;
    /// <summary>
    /// Sums Time.deltaTime while thinking; it goes back to zero only when the turn ends.
    /// </summary>
    protected float timer = 0.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    public virtual new void Update()
    {
        // Character's own per-frame work runs before any turn logic, whatever phase this frame is
        // in.
        base.Update();

        // Last phase: the action is done and no ability holds the global turn lock, so everything
        // is reset for the next turn before giving the turn away.
        if (isMyTurn && actionInitiated && !LevelManager.turnLock) {
            timer = 0.0f;

            actionInitiated = false;
            movementInitiated = false;
            isMyTurn = false;

            return;
        }

        // Middle phase: the movement controller clears movementLock once it is at rest, so the
        // ability fires only after the walk has ended.
        if (isMyTurn && movementInitiated && !actionInitiated && !movementController.movementLock) {
            if (selectedAbility != null) {
                abilityController.handleAbilityStart(selectedAbility, targetCharacter);
            }

            // Set even when no ability was chosen, so the final phase can still end the turn.
            actionInitiated = true;
            return;
        }

        // First phase; it is entered only while alive and while no other action holds
        // LevelManager.turnLock.
        if (isMyTurn && isAlive && !movementInitiated && !actionInitiated && !LevelManager.turnLock) {
            // With thinkingTime 2.0 at 60 frames per second, this returns early for about 120
            // frames.
            if (timer < thinkingTime) {
                timer += Time.deltaTime;
                return;
            } else {
                List<Vector2> path;

                bool canAttack;

                // Starts at index 2, so abilities[1] is never tried by this AI; for characters
                // with fewer than three abilities the loop body never runs.
                for (int i = 2; i < abilities.Length; i++) {
                    findAbilityOnLowestHealthCharacter(levelManager.characters, abilities[i], out canAttack, out path, out targetCharacter);

                    // The first ability in array order that finds a target wins, and later indices
                    // are not tried.
                    if (canAttack && path != null && targetCharacter != null) {
                        selectedAbility = abilities[i];

                        // The move goes to the path's last cell, the cell chosen as in range of
                        // the target.
                        movementController.startMove(path[path.Count - 1]);
                        movementController.setPath(path);

                        movementInitiated = true;

                        return;
                    }
                }

                // Fallback to the basic ability at index 0, using the same lowest-health search.
                findAbilityOnLowestHealthCharacter(levelManager.characters, abilities[0], out canAttack, out path, out targetCharacter);

                // canAttack is set only when a path was also stored, so path is non-null here.
                if (canAttack) {
                    selectedAbility = abilities[0];

                    // A one-cell path skips the move calls, but movementInitiated is still set so
                    // the ability fires in the next phase.
                    if (path.Count > 1) {
                        movementController.startMove(path[path.Count - 1]);
                        movementController.setPath(path);
                    }

                    movementInitiated = true;

                    return;
                }
                

                // No ability can reach anyone this turn, so the character just walks toward the
                // nearest enemy.
                findPathToClosestEnemy(levelManager.characters, out path);

                // No enemy or no path: the move and ability phase are skipped, and the turn ends
                // on the next frame the turn lock is free.
                if (path == null) {
                    actionInitiated = true;
                    return;
                }

                // Cleared so the middle phase does not reuse an ability picked on an earlier turn.
                selectedAbility = null;

                movementController.startMove(path[path.Count - 1]);
                movementController.setPath(path);

                movementInitiated = true;
            }
        }
    }

    /// <summary>
    /// Chooses the living, targetable character on another team with the smallest straight-line
    /// grid distance; on equal distance the one earlier in the array stays. path remains null when
    /// no such character exists.
    /// </summary>
    public void findPathToClosestEnemy(Character[] characters, out List<Vector2> path) {
        path = null;

        float minDist = float.PositiveInfinity;
        Character closestCharacter = null;

        foreach (Character c in characters) {
            if (c.teamID != teamID && c.isAlive && c.isTargetable) {
                // Euclidean distance in cells, e.g. (0,0) to (3,4) gives 5, so diagonal neighbours
                // count as about 1.41.
                float dist = Vector2.Distance(c.posInGrid, posInGrid);

                if (dist < minDist) {
                    minDist = dist;
                    closestCharacter = c;
                }
            }
        }

        if (closestCharacter != null) {
            // Pathing is limited to this character's max_movement.
            path = MovementController.findPathClosestTo(posInGrid, closestCharacter.posInGrid, grid, max_movement);
        }
    }

    /// <summary>
    /// Same nearest-enemy choice as findPathToClosestEnemy, but the path comes from
    /// MovementController.findPathFurthestFrom.
    /// </summary>
    public void findPathFurthestFromClosestEnemy(Character[] characters, out List<Vector2> path) {
        path = null;

        float minDist = float.PositiveInfinity;
        Character closestCharacter = null;

        foreach (Character c in characters) {
            if (c.teamID != teamID && c.isAlive && c.isTargetable) {
                float dist = Vector2.Distance(c.posInGrid, posInGrid);

                if (dist < minDist) {
                    minDist = dist;
                    closestCharacter = c;
                }
            }
        }

        if (closestCharacter != null) {
            path = MovementController.findPathFurthestFrom(posInGrid, closestCharacter.posInGrid, grid, max_movement);
        }
    }

    public void findAbilityOnClosestCharacter(Character[] characters, out bool canAttack, out List<Vector2> path, out Character targetCharacter) {
        canAttack = false;
        path = null;

        targetCharacter = null;

        Vector2[] directions = new Vector2[] { new Vector2(1f, 0f), new Vector2(-1f, 0f),
                                                new Vector2(0f, 1f), new Vector2(0f, -1f) };

        int minPathLength = 100000000;

        foreach (Character c in characters) {
            if (c.teamID != teamID && c.isAlive) {
                foreach (Vector2 dir in directions) {
                    Vector2 testPos = c.posInGrid + dir;

                    if (grid.isCellInBounds(testPos)) {

                        if (path != null && path.Count < minPathLength) {
                            minPathLength = path.Count;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks the valid target with the lowest health that has a reachable cell in range. Health
    /// ties go to the shorter path. canAttack is set once any target gets a path.
    /// </summary>
    public void findAbilityOnLowestHealthCharacter(Character[] characters, Ability ability, out bool canAttack, out List<Vector2> path, out Character targetCharacter) {
        // Every out value starts empty, so callers see false/null whenever no target qualifies.
        canAttack = false;
        path = null;

        targetCharacter = null;

        foreach (Character c in characters) {
            // isUsable does not depend on c, so an unusable ability rejects every character and
            // canAttack stays false.
            if (ability.isValidTarget(c) && ability.isUsable()) {
                // A character with more health than the current pick is skipped before any
                // pathing; equal health goes on so a shorter path can win.
                if (targetCharacter == null || c.health <= targetCharacter.health) {
                    // A square of side 2*range+1 around the target; for range 1 at (4,4) it spans
                    // x and y from 3 to 5.
                    int minX = (int)c.posInGrid.x - ability.range;
                    int maxX = (int)c.posInGrid.x + ability.range;

                    int minY = (int)c.posInGrid.y - ability.range;
                    int maxY = (int)c.posInGrid.y + ability.range;

                    List<Vector2> possTargetCells = new List<Vector2>();

                    for (int x = minX; x <= maxX; x++) {
                        for (int y = minY; y <= maxY; y++) {
                            Vector2 possCell = new Vector2(x, y);

                            // Keeps cells within Euclidean range, inside the grid, and with an
                            // unobstructed line to the target in world space; for range 1 this
                            // leaves the target's cell and its four orthogonal neighbours, since
                            // diagonals are about 1.41 away.
                            if (Vector2.Distance(possCell, c.posInGrid) <= ability.range && grid.isCellInBounds(possCell)
                                && !ability.isPathToTargetObstructed(grid.gridIndexToWorldPosition(possCell, Vector3.zero), grid.gridIndexToWorldPosition(c.posInGrid, Vector3.zero), grid)) {
                                possTargetCells.Add(possCell);
                            }
                        }
                    }

                    foreach (Vector2 possCell in possTargetCells) {
                        // Distance limit is max_movement; a null result means the cell can't be
                        // reached this turn and is skipped.
                        List<Vector2> p = MovementController.findShortestPath(posInGrid, possCell, grid, max_movement);

                        if (p != null) {
                            // path and targetCharacter are always assigned together, so path ==
                            // null also means no target yet; e.g. picks A (health 2, 5 steps),
                            // then B (health 2, 3 steps) replaces it, then C (health 1, 8 steps)
                            // replaces B.
                            if (path == null || c.health < targetCharacter.health || p.Count < path.Count) {
                                // Replace the current choice when the new target is weaker, or as
                                // strong and nearer.
                                if (targetCharacter == null || c.health < targetCharacter.health || p.Count < path.Count) {
                                    targetCharacter = c;
                                    path = p;
                                }
                                
                                // Raised only together with a stored path, so canAttack true
                                // implies path and targetCharacter are set.
                                canAttack = true;
                            }
                        }
                    }
                }
            }
        }
    }
}

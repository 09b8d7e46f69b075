using UnityEngine;

public class EnemyMovementController : MovementController
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        updateMoveAnimation();

        // Pushes take priority over turn movement and run whether or not it is this character's
        // turn.
        if (isBeingPushed) {
            if (!pushFinished) {
                handleOngoingPush();
            } else {
                finishOngoingPush();
            }
        } else if (character.isMyTurn && !LevelManager.turnLock) {
            afterTurnCheck = true;

            // While at rest the lock is off, which lets the owning character move on to its
            // action.
            if(atrest) {
                movementLock = false;
                return;
            }
            else {
                movementLock = true;

                if (isPathCalculated) {
                    if (path != null && i < path.Count) {
		            	confirmed_fin = fin;
		                Vector3 p = grid.cell_pos[(int)path[i].x][(int)path[i].y];

		                // Exact position match: advance to the next waypoint only once MoveTowards
		                // has landed on it.
		                if (object.Equals(transform.position, p)) { //if not changing, increase counter
		                    i++;
		                }
		                else { //if not at target position, rotate and change position
		                	Quaternion targetRotation = Quaternion.LookRotation(p - transform.position);
		                    transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * rotationSpeed);
		                    transform.position = Vector3.MoveTowards(transform.position, p, Time.deltaTime * speed);
		                }
		            }
		            else if (path == null) { //if path isn't there
		                i = 0;
		                atrest = true;
		                isPathCalculated = false;
		            }
		            else { // if not moving, reset movement remaining
		                finishMovement();
		            }
                }
            }
        } else if (!character.isMyTurn && afterTurnCheck) {
            movement_remaining = max_movement;
            afterTurnCheck = false;

            movementLock = false;
        }
    }
}

/*
 * Previews movement for the character whose turn it is. Each frame while the turn lock is free,
 * the mover is at rest and no ability is being readied, it raycasts the mouse into the scene and
 * converts the hit point to a grid cell. When that cell changes, it draws either the shortest path
 * there or, if the cell can't be reached with movement_remaining, a single cannot-move marker.
 * When those conditions stop holding, it clears the markers once and forgets the hovered cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class HighlightPath : MonoBehaviour
{
    /// <summary>
    /// Set on each active frame, so the inactive branch clears only on the first frame after the
    /// preview stops.
    /// </summary>
    private bool oldIndicatorsNeedClearing = true;

    GridThing grid;
    public GameObject canMoveIndicatorPrefab;
    public GameObject cannotMoveIndicatorPrefab;

    private List<GameObject> canMoveIndicators;
    /// <summary>
    /// A single marker, since an unreachable target is shown at one cell only.
    /// </summary>
    private GameObject cannotMoveIndicator;

    private MovementController movementController;

    // No cell yet, so the first hover counts as a change, whichever cell it is.
    private Vector2 fin = new Vector2(-1, -1);
    void Start()
    {
        // Cached once; the Character and AbilityController are looked up again each frame in
        // Update.
        movementController = gameObject.GetComponent<MovementController>();

        grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();

        canMoveIndicators = new List<GameObject>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!LevelManager.turnLock && gameObject.GetComponent<Character>().isMyTurn
            && movementController.atrest && !GetComponent<AbilityController>().isReadyingAbility)
        {
            oldIndicatorsNeedClearing = true;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // Skips previews while the pointer is over UI, so clicks on buttons don't draw paths
            // behind them.
            if (!EventSystem.current.IsPointerOverGameObject() && Physics.Raycast(ray, out hit))
            {
                Vector2 prevFin = fin;
                // World x and z divided by cell size and floored; e.g. cell_size 2 and a hit at
                // (5.3, 0, 3.9) give cell (2,1).
                fin = new Vector2(Mathf.Floor(hit.point.x / grid.cell_size), Mathf.Floor(hit.point.z / grid.cell_size));

                // Redrawing happens only when the hovered cell changes; hovering off the grid
                // leaves the last preview in place.
                if (!Vector2.Equals(prevFin, fin) && grid.isCellInBounds(fin))
                {
                    clearIndicators();
                    // Limited by movement_remaining rather than max_movement, so the preview
                    // shrinks as movement is used up.
                    List<Vector2> path = MovementController.findShortestPath(gameObject.GetComponent<Character>().posInGrid, fin, grid, movementController.movement_remaining);

                    // A null path means the cell is not reachable with the movement left this
                    // turn.
                    if (path == null && grid.isCellInBounds(fin))
                    {
                        cannotMoveIndicator = Instantiate(cannotMoveIndicatorPrefab, grid.gridIndexToWorldPosition(fin, Vector3.zero), Quaternion.identity);
                    }
                    else
                    {


                        // One marker is placed on every cell of the path.
                        for (int i = 0; i < path.Count; i++)
                        {
                            canMoveIndicators.Add(Instantiate(canMoveIndicatorPrefab, grid.gridIndexToWorldPosition(path[i], Vector3.zero), Quaternion.identity));
                        }
                    }
                }
            }
        }
        else if(oldIndicatorsNeedClearing)
        {
            clearIndicators();
            // Forget the hovered cell, so the preview is drawn again when it resumes.
            fin = new Vector2(-1, -1);

            oldIndicatorsNeedClearing = false;
        }
    }

    private void clearIndicators() {
        // Unity's bool conversion is false for a destroyed or unset object, so this handles both
        // cases.
        if (cannotMoveIndicator)
        {
            Destroy(cannotMoveIndicator);
        }

        for (int i = 0; i < canMoveIndicators.Count; i++)
        {
            Destroy(canMoveIndicators[i]);
        }

        canMoveIndicators.Clear();
    }
}

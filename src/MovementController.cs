/*
 * Moves a character across the grid one cell at a time and holds the breadth-first searches used
 * to plan routes. During its turn, if no ability is being readied and no turn lock is held, a
 * click on the board picks a destination. The next frame computes a bounded path, later frames
 * walk the transform toward each cell's stored world position, and finishMovement commits the new
 * cell to the grid and spends movement. Pushes run separately through handlePush and two Update
 * phases. updateGrid keeps occupiedCells, characterGrid and posInGrid in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MovementController : MonoBehaviour
{
    protected Character character;
    protected AbilityController abilityController;
    public GridThing grid;
    protected int max_movement;
    public float speed;
    public Boolean atrest = true;
    public float rotationSpeed;
    public Boolean movementLock;
    public int movement_remaining;
    protected Animator animator;
    /// <summary>
    /// path, its index i and isPathCalculated form the walk state. setPath stores a result, Update
    /// advances i as each cell is reached, and finishMovement or a null path resets i and the flag.
    /// </summary>
    protected List<Vector2> path;
    protected bool isPathCalculated;
    protected int i;
    /// <summary>
    /// start and fin are the requested route ends; confirmed_fin is copied from fin once walking
    /// begins and feeds the MoveSpeed animation value.
    /// </summary>
    protected Vector2 fin;
    protected Vector2 start;
    protected Vector2 confirmed_fin;
    /// <summary>
    /// True while this character's turn logic has run, so the movement reset after the turn happens
    /// only once.
    /// </summary>
    protected bool afterTurnCheck;

    /// <summary>
    /// Push state: reaching stop 1 triggers the grid update and the ability callback, and reaching
    /// stop 2 ends the push.
    /// </summary>
    protected bool isBeingPushed;
    protected bool pushFinished;
    protected Vector3 pushDestination1;
    protected Vector3 pushDestination2;
    protected Vector3 pushDestinationWorldSpace;
    protected Ability callbackAbility;

    /// <summary>
    /// Must run after posInGrid is set, because start, fin and confirmed_fin are seeded from it and
    /// the transform is snapped to that cell.
    /// </summary>
    public void Initialize(GridThing grid)
    {
        character = GetComponent<Character>();
        abilityController = GetComponent<AbilityController>();
        animator = GetComponent<Animator>();
        this.grid = grid;
        max_movement = character.max_movement;
        movement_remaining = max_movement;
        movementLock = false;

        start = character.posInGrid;
        confirmed_fin = character.posInGrid;
        fin = character.posInGrid;
        this.transform.position = grid.gridIndexToWorldPosition(character.posInGrid, this.transform.position);
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void Update()
    {
        updateMoveAnimation();

        // Push handling runs every frame, whether or not it is this character's turn.
        if (isBeingPushed)
        {
            if (!pushFinished)
                handleOngoingPush();

            else
                finishOngoingPush();
        }

        // While an ability is being readied or LevelManager.turnLock is held, no input is read and
        // no walking happens.
        if (character.isMyTurn && (!abilityController.isReadyingAbility) && !LevelManager.turnLock)
        {
            afterTurnCheck = true;

            if (atrest)
            {
                movementLock = false;


                //Get selected position input
                Boolean isAHit;
                Vector2 userSelectedPositionInGrid = getSelectedCellFromUser(out isAHit);

                if (isAHit)
                {
                    startMove(userSelectedPositionInGrid);
                }
            }
            else
            {
                movementLock = true;

                //Calculate shortest path
                if (!isPathCalculated)
                    setPath(findShortestPath(start, fin, grid, movement_remaining));

                //Move character each frame if path is available;
                else if (path != null && i < path.Count)
                {
                    confirmed_fin = fin;

                    Vector3 stop = grid.cell_pos[(int)path[i].x][(int)path[i].y];

                    //If we are at destination, move to next location
                    if (Equals(this.transform.position, stop))
                    {
                        i++;
                    }

                    //Update destination partially
                    else
                    {
                        var newRotation = Quaternion.LookRotation(stop - this.transform.position);
                        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, newRotation, Time.deltaTime * (rotationSpeed));
                        transform.position = Vector3.MoveTowards(this.transform.position, stop, (Time.deltaTime * speed));
                    }
                }
                //If no path can be found, return to rest
                else if(path == null)
                {
                    i = 0;
                    atrest = true;
                    isPathCalculated = false;
                }
                //Finally, upon completion set to new destination
                else
                {
                    finishMovement();
                }
            }
        }

        //Restore movement and conditions if character is not having their turn
        else if (!character.isMyTurn && afterTurnCheck)
        {
            movement_remaining = max_movement;
            afterTurnCheck = false;
            movementLock = false;
        }

    }

    /// <summary>
    /// Breadth-first search over the four cardinal neighbours that skips visited, out-of-bounds and
    /// occupied cells. Three queues move in lockstep: the cell, the path that led to it, and its
    /// step count. A neighbour is only enqueued while the step count is below movementAmount. With
    /// movementAmount 3, cells up to two steps away are reached, and the returned path, which
    /// starts with start itself, has at most three entries. If dest equals start the result is just
    /// [start]. Returns null if dest is not reached.
    /// </summary>
    public static List<Vector2> findShortestPath(Vector2 start, Vector2 dest, GridThing grid, int movementAmount)
    {
        var directions = new Vector2[]
        {
            new Vector2(1, 0),//East
            new Vector2(-1, 0),//West
            new Vector2(0, 1),//North
            new Vector2(0, -1)//South
        };

        Queue<Vector2> queue = new Queue<Vector2>();
        queue.Enqueue(start);

        Dictionary<Vector2, Boolean> visited = new Dictionary<Vector2, Boolean>();

        Queue<List<Vector2>> pathQueue = new Queue<List<Vector2>>();
        pathQueue.Enqueue(new List<Vector2>());

        Queue<int> md = new Queue<int>();
        md.Enqueue(0);

        while (queue.Count > 0)
        {
            Vector2 currentLocation = queue.Dequeue();

            List<Vector2> path = pathQueue.Dequeue();
            path.Add(currentLocation);

            int movementDistance = md.Dequeue() + 1;

            if (Equals(dest, currentLocation))
            {
                return path;
            }

            for (int i = 0; i < directions.Length; i++)
            {
                Vector2 newLocation = currentLocation + directions[i];

                if (movementDistance < movementAmount  && !visited.ContainsKey(newLocation) && newLocation.x >= 0 && newLocation.y >= 0 && newLocation.x < grid.num_cells_long && newLocation.y < grid.num_cells_wide && !grid.occupiedCells[(int)newLocation.x][(int)newLocation.y])
                {
                    md.Enqueue(movementDistance);
                    queue.Enqueue(newLocation);
                    // Cells are marked visited when they are enqueued, so this check lets a cell
                    // in at most once and the first path found to it is a shortest one.
                    visited[newLocation] = true;

                    List<Vector2> newPath = new List<Vector2>(path);
                    pathQueue.Enqueue(newPath);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Runs the same bounded search, and if dest is reached its path is returned. Otherwise, every
    /// enqueued path is compared by the straight-line distance from its final cell to dest, and the
    /// nearest wins. On an open grid with start (0,0), dest (5,0) and movementAmount 3, the path
    /// ending at (2,0), distance 3, is chosen. Returns null when no neighbour could be entered.
    /// </summary>
    public static List<Vector2> findPathClosestTo(Vector2 start, Vector2 dest, GridThing grid, int movementAmount)
    {
        var directions = new Vector2[]
        {
            new Vector2(1, 0),//East
            new Vector2(-1, 0),//West
            new Vector2(0, 1),//North
            new Vector2(0, -1)//South
        };

        Queue<Vector2> queue = new Queue<Vector2>();
        queue.Enqueue(start);

        Dictionary<Vector2, Boolean> visited = new Dictionary<Vector2, Boolean>();

        Queue<List<Vector2>> pathQueue = new Queue<List<Vector2>>();
        pathQueue.Enqueue(new List<Vector2>());

        Queue<int> md = new Queue<int>();
        Stack<List<Vector2>> paths = new Stack<List<Vector2>>();

        md.Enqueue(0);

        while (queue.Count > 0)
        {
            Vector2 currentLocation = queue.Dequeue();

            List<Vector2> path = pathQueue.Dequeue();
            path.Add(currentLocation);

            int movementDistance = md.Dequeue() + 1;

            if (Equals(dest, currentLocation))
            {
                return path;
            }

            for (int i = 0; i < directions.Length; i++)
            {
                Vector2 newLocation = currentLocation + directions[i];

                if (movementDistance < movementAmount && !visited.ContainsKey(newLocation) && newLocation.x >= 0 && newLocation.y >= 0 && newLocation.x < grid.num_cells_long && newLocation.y < grid.num_cells_wide && !grid.occupiedCells[(int)newLocation.x][(int)newLocation.y])
                {
                    md.Enqueue(movementDistance);
                    queue.Enqueue(newLocation);
                    visited[newLocation] = true;

                    List<Vector2> newPath = new List<Vector2>(path);
                    pathQueue.Enqueue(newPath);
                    // The stack holds the same list objects as the queue, so by the time the loop
                    // ends each one has had its final cell appended.
                    paths.Push(newPath);
                }
            }
        }
        //FIND PATH CLOSEST TO
        float dist = float.PositiveInfinity;

        if (paths.Count == 0)
        {
            return null;
        }

        List<Vector2> bestPath = new List<Vector2>();
            
        // Paths pop in reverse discovery order, and only a strictly smaller distance replaces the
        // best, so among ties the most recently discovered path is kept.
        while(paths.Count > 0)
        {
            List<Vector2> path = paths.Pop();

            Vector2 last = path[path.Count - 1];

            float distance = Vector2.Distance(last, dest);

            if (distance < dist)
            {
                dist = distance;
                bestPath = path;
            }
        }

        return bestPath;
    }

    /// <summary>
    /// Mirror of findPathClosestTo that keeps the path whose final cell is farthest from dest;
    /// starting dist at -1 makes the first popped path always taken. If dest itself is reached, the
    /// path to it is still returned.
    /// </summary>
    public static List<Vector2> findPathFurthestFrom(Vector2 start, Vector2 dest, GridThing grid, int movementAmount)
    {
        var directions = new Vector2[]
        {
            new Vector2(1, 0),//East
            new Vector2(-1, 0),//West
            new Vector2(0, 1),//North
            new Vector2(0, -1)//South
        };

        Queue<Vector2> queue = new Queue<Vector2>();
        queue.Enqueue(start);

        Dictionary<Vector2, Boolean> visited = new Dictionary<Vector2, Boolean>();

        Queue<List<Vector2>> pathQueue = new Queue<List<Vector2>>();
        pathQueue.Enqueue(new List<Vector2>());

        Queue<int> md = new Queue<int>();
        Stack<List<Vector2>> paths = new Stack<List<Vector2>>();

        md.Enqueue(0);

        while (queue.Count > 0)
        {
            Vector2 currentLocation = queue.Dequeue();

            List<Vector2> path = pathQueue.Dequeue();
            path.Add(currentLocation);

            int movementDistance = md.Dequeue() + 1;

            if (Equals(dest, currentLocation))
            {
                return path;
            }

            for (int i = 0; i < directions.Length; i++)
            {
                Vector2 newLocation = currentLocation + directions[i];

                if (movementDistance < movementAmount && !visited.ContainsKey(newLocation) && newLocation.x >= 0 && newLocation.y >= 0 && newLocation.x < grid.num_cells_long && newLocation.y < grid.num_cells_wide && !grid.occupiedCells[(int)newLocation.x][(int)newLocation.y])
                {
                    md.Enqueue(movementDistance);
                    queue.Enqueue(newLocation);
                    visited[newLocation] = true;

                    List<Vector2> newPath = new List<Vector2>(path);
                    pathQueue.Enqueue(newPath);
                    paths.Push(newPath);
                }
            }
        }
        //FIND PATH FURTHEST FROM
        float dist = -1;

        if (paths.Count == 0)
        {
            return null;
        }

        List<Vector2> bestPath = new List<Vector2>();

        while (paths.Count > 0)
        {
            List<Vector2> path = paths.Pop();

            Vector2 last = path[path.Count - 1];

            float distance = Vector2.Distance(last, dest);

            if (distance > dist)
            {
                dist = distance;
                bestPath = path;
            }
        }

        return bestPath;
    }

    /// <summary>
    /// Unbounded breadth-first search in which dest may be entered even when occupied, for example
    /// a cell holding a character. When dest is occupied it is not appended, so the path ends on
    /// the free cell next to it; otherwise dest is the last entry. Returns null if no route exists.
    /// </summary>
    public static List<Vector2> findShortestPath(Vector2 start, Vector2 dest, GridThing grid)
    {
        var directions = new Vector2[]
        {
            new Vector2(1, 0),//East
            new Vector2(-1, 0),//West
            new Vector2(0, 1),//North
            new Vector2(0, -1)//South
        };

        Queue<Vector2> queue = new Queue<Vector2>();
        queue.Enqueue(start);

        Dictionary<Vector2, Boolean> visited = new Dictionary<Vector2, Boolean>();

        Queue<List<Vector2>> pathQueue = new Queue<List<Vector2>>();
        pathQueue.Enqueue(new List<Vector2>());

        while (queue.Count > 0)
        {
            Vector2 currentLocation = queue.Dequeue();

            List<Vector2> path = pathQueue.Dequeue();

            if (Equals(dest, currentLocation))
            {
                if (!grid.occupiedCells[(int)currentLocation.x][(int)currentLocation.y])
                    path.Add(currentLocation);
                return path;
            }

            path.Add(currentLocation);

            for (int i = 0; i < directions.Length; i++)
            {
                Vector2 newLocation = currentLocation + directions[i];

                if (((!visited.ContainsKey(newLocation) && newLocation.x >= 0 && newLocation.y >= 0 && newLocation.x < grid.num_cells_long && newLocation.y < grid.num_cells_wide && !grid.occupiedCells[(int)newLocation.x][(int)newLocation.y]) || Equals(dest, newLocation)))
                {
                    queue.Enqueue(newLocation);
                    visited[newLocation] = true;

                    List<Vector2> newPath = new List<Vector2>(path);
                    pathQueue.Enqueue(newPath);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Only a left-button press that is not over a UI element is read. The world hit point maps to
    /// a cell by floor division: with cell_size 2, a hit at x 5.3, z 1.9 gives cell (2, 0). On a
    /// miss the result is (0,0), which is also a valid cell, so callers must check isAHit.
    /// </summary>
    public Vector2 getSelectedCellFromUser(out Boolean isAHit)
    {
        RaycastHit hit;

        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(ray, out hit))
            {
                isAHit = true;

                return new Vector2(Mathf.Floor(hit.point.x / (grid.cell_size)), Mathf.Floor(hit.point.z / (grid.cell_size)));

            }

        }

        isAHit = false;
        return Vector2.zero;
    }

    public virtual void startMove(Vector2 selectedDestination)
    {
        start = character.posInGrid;
        fin = selectedDestination;

        atrest = false;
    }
    public void finishMovement()
    {
        i = 0;
        atrest = true;
        isPathCalculated = false;
        updateGrid(fin);

        // One movement point per step: a path of four cells, the start plus three, subtracts 3.
        movement_remaining -= (path.Count - 1);
    }

    public virtual void setPath(List<Vector2> path)
    {
        this.path = path;
        isPathCalculated = true;
    }

    /// <summary>
    /// While walking, confirmed_fin is the destination and posInGrid is still the start, so a move
    /// from (1,1) to (3,1) gives MoveSpeed 2; after updateGrid both match and it drops to 0.
    /// </summary>
    public void updateMoveAnimation()
    {
        animator.SetFloat("MoveSpeed", Vector2.Distance(confirmed_fin, character.posInGrid));
    }

    /// <summary>
    /// First push phase: the character slides toward stop 1 while turnLock and movementLock are
    /// held. On arrival the grid is updated to the cell containing stop 2 before the ability's
    /// finish callback runs, and then phase two begins.
    /// </summary>
    public void handleOngoingPush()
    {
        this.transform.position = Vector3.MoveTowards(this.transform.position, pushDestination1, Time.deltaTime * speed);
        LevelManager.turnLock = true;
        movementLock = true;

        if (Equals(this.transform.position, pushDestination1))
        {
            updateGrid(grid.worldPositionToGridIndex(pushDestination2));
            callbackAbility.finish();
            pushFinished = true;
        }
    }

    /// <summary>
    /// During this phase posInGrid already holds the new cell while confirmed_fin still holds the
    /// old one. Setting confirmed_fin at the end brings MoveSpeed back to 0 as every lock is
    /// released.
    /// </summary>
    public void finishOngoingPush()
    {
        this.transform.position = Vector3.MoveTowards(this.transform.position, pushDestination2, Time.deltaTime * speed);
        LevelManager.turnLock = true;
        movementLock = true;

        if (Equals(this.transform.position, pushDestination2))
        {
            movementLock = false;
            isBeingPushed = false;
            LevelManager.turnLock = false;
            pushFinished = false;
            confirmed_fin = grid.worldPositionToGridIndex(pushDestination2);
        }
    }

    /// <summary>
    /// Only records the push; the movement itself happens in later Update calls.
    /// </summary>
    public void handlePush(Ability callbackAbility, Vector3 stop1, Vector3 stop2)
    {
        this.callbackAbility = callbackAbility;
        pushDestination1 = stop1;
        pushDestination2 = stop2;

        isBeingPushed = true;
    }

    /// <summary>
    /// Clears the old cell in both grids, writes the new coordinates into posInGrid in place, then
    /// marks the new cell. The order matters because the old indices are read from posInGrid before
    /// it is overwritten.
    /// </summary>
    protected void updateGrid(Vector2 destination)
    {
        grid.occupiedCells[(int)character.posInGrid[0]][(int)character.posInGrid[1]] = false;
        grid.characterGrid[(int)character.posInGrid[0]][(int)character.posInGrid[1]] = null;

        character.posInGrid[0] = destination.x;
        character.posInGrid[1] = destination.y;

        grid.occupiedCells[(int)character.posInGrid[0]][(int)character.posInGrid[1]] = true;
        grid.characterGrid[(int)character.posInGrid[0]][(int)character.posInGrid[1]] = character;
    }
}

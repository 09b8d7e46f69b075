/*
 * Base for obstacles that block one grid cell. Either Initialize overload marks the cell occupied
 * and snaps the object to the cell centre at height zero. Destruct clears that flag, found from
 * the object's current position, and destroys the object.
 */
using UnityEngine;

public abstract class ObstructionInitialize : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void Initialize(Vector2 posInGrid, GridThing grid)
    {
        grid.occupiedCells[(int)posInGrid.x][(int)posInGrid.y] = true;
        transform.position = grid.gridIndexToWorldPosition(posInGrid, Vector3.zero);
    }

    public virtual void Initialize(Vector3 posInWorldspace, GridThing grid)
    {
        // Any world position inside a cell resolves to that cell, so a slightly misplaced object
        // ends up centred on it.
        Vector2 posInGrid = grid.worldPositionToGridIndex(posInWorldspace);
        grid.occupiedCells[(int)posInGrid.x][(int)posInGrid.y] = true;
        transform.position = grid.gridIndexToWorldPosition(posInGrid, Vector3.zero);
    }

    public void Destruct()
    {
        GridThing grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();
        Vector2 posInGrid = grid.worldPositionToGridIndex(transform.position);
        grid.occupiedCells[(int)posInGrid.x][(int)posInGrid.y] = false;
        Destroy(this.gameObject);
    }
}

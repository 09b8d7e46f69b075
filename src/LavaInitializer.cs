/*
 * Ties a lava object to one grid cell. Initialize snaps it to the cell centre at height zero and
 * sets both the blocked and lava flags, and Destruct finds the cell from its current position,
 * clears both flags and destroys the object.
 */
using UnityEngine;

public class LavaInitializer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Initialize(Vector2 posInGrid)
    {
        GridThing grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();
        transform.position = grid.gridIndexToWorldPosition(posInGrid, new Vector3());
        grid.occupiedCells[(int)posInGrid.x][(int)posInGrid.y] = true;
        grid.lavaCells[(int)posInGrid.x][(int)posInGrid.y] = true;
    }

    public void Destruct()
    {
        GridThing grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();
        // Finding the cell from the transform relies on the object not having moved since
        // Initialize.
        Vector2 posInGrid = grid.worldPositionToGridIndex(transform.position); 
        grid.occupiedCells[(int)posInGrid.x][(int)posInGrid.y] = false;
        grid.lavaCells[(int)posInGrid.x][(int)posInGrid.y] = false;
        Destroy(this.gameObject);
    }
}

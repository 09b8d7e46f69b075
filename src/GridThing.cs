/*
 * Splits a rectangular map into square cells and keeps per-cell state in parallel jagged arrays
 * indexed [x][z]: whether the cell is blocked, which character stands on it, its world-space
 * centre, and whether it holds lava. Initialize must run first, because it sets cell_size and
 * allocates the arrays that every conversion and query reads. Other components write the public
 * arrays directly, so characters, obstacles and lava share one blocking map.
 */
using UnityEngine;

public class GridThing : MonoBehaviour
{
    public const int GRID_EMPTY_CELL = 0;
    public const int GRID_COVER_CELL = 1;

    public const int GRID_TEAM1_CHARACTER_MIN = 100;
    public const int GRID_TEAM1_CHARACTER_MAX = 200;

    public const int GRID_TEAM2_CHARACTER_MIN = 200;
    public const int GRID_TEAM2_CHARACTER_MAX = 300;


    public bool[][] occupiedCells;
    public Character[][] characterGrid;
    public Vector3[][] cell_pos;
    public bool[][] lavaCells;

    public GameObject grid_divider;

    int map_width;
    int map_length;
    public int cell_size;
    public int num_cells_wide;
    public int num_cells_long;
    public void Initialize(int map_width, int map_length, int cell_size)
    {
        this.map_width = map_width;
        this.map_length = map_length;
        this.cell_size = cell_size;
        // Integer division drops any partial cell: map_width 20 with cell_size 2 gives 10 cells,
        // and so would 21.
        num_cells_wide = map_width / cell_size;
        num_cells_long = map_length / cell_size;


        occupiedCells = new bool[num_cells_wide][];
        cell_pos = new Vector3[num_cells_wide][];
        characterGrid = new Character[num_cells_wide][];
        lavaCells = new bool[num_cells_wide][];

        for (int i = 0; i < num_cells_wide; i++)
        {
            occupiedCells[i] = new bool[num_cells_long];
            cell_pos[i] = new Vector3[num_cells_long];
            characterGrid[i] = new Character[num_cells_long];
            lavaCells[i] = new bool[num_cells_long];

            for (int j = 0; j < num_cells_long; j++)
            {
                // The constant compares against 0, so every cell starts unblocked.
                occupiedCells[i][j] = GRID_EMPTY_CELL > 0;
                lavaCells[i][j] = false;
                // Stores the cell centre. For cell_size 2, cell (3,4) sits at x = 3*2 + 1 = 7 and
                // z = 4*2 + 1 = 9.
                cell_pos[i][j].x = i * cell_size + (cell_size / 2f);
                cell_pos[i][j].y = 0f;
                cell_pos[i][j].z = j * cell_size + cell_size / 2f;
            }
        }

        // Drawing N cells needs N+1 divider lines. Each line at a fixed x spans map_length along z
        // and is centred at map_length/2.
        for (int i = 0; i < num_cells_wide + 1; i++)
        {
            GameObject line = Instantiate(grid_divider);
            line.transform.position = new Vector3(i * cell_size, 0, map_length / 2);
            line.transform.localScale = new Vector3(.05f, .5f, map_length);

        }

        // Lines along the other axis each sit at a fixed z, span map_width along x and are centred
        // at map_width/2.
        for (int i = 0; i < num_cells_long + 1; i++)
        {
            GameObject line = Instantiate(grid_divider);
            line.transform.position = new Vector3(map_width / 2, 0, i * cell_size);
            line.transform.localScale = new Vector3(map_width, .5f, .05f);
        }
    }

    public Vector3 gridIndexToWorldPosition(Vector2 gridIndex, Vector3 current_position = default)
    {
        // Only x and z come from the stored centre, while y is kept from current_position, which
        // defaults to zero. Indices are truncated to int and are not range-checked.
        return new Vector3(cell_pos[(int)gridIndex[0]][(int)gridIndex[1]].x, current_position.y, cell_pos[(int)gridIndex[0]][(int)gridIndex[1]].z);
    }

    public Vector2 worldPositionToGridIndex(Vector3 pos)
    {
        // This reverses the centre lookup: (7.9, y, 9.1) with cell_size 2 gives (3, 4). Positions
        // below zero floor to -1, so results can fall outside the grid and should be checked with
        // isCellInBounds.
        return new Vector2(Mathf.Floor(pos.x / cell_size), Mathf.Floor(pos.z / cell_size));
    }


    public void placeCharacters(Character[] characters)
    {
        for (int i = 0; i < characters.Length; i++)
        {

            Vector2 pos = characters[i].posInGrid; 

            // Also marks the cell as blocked. If two characters share a posInGrid, the later one
            // replaces the earlier in characterGrid.
            occupiedCells[(int)pos[0]][(int)pos[1]] = true;
            characterGrid[(int)pos[0]][(int)pos[1]] = characters[i];
        }
    }

    public void placeCharacter(Character character)
    {
        Vector2 pos = character.posInGrid;
        occupiedCells[(int)pos[0]][(int)pos[1]] = true;
        characterGrid[(int)pos[0]][(int)pos[1]] = character;
    }

    // Use this for initialization
    void Awake()
    {

    }

    void Start()
    {

    }


    void Update()
    {

    }

    public bool getSelectedCell(out Vector2 selectedCell)
    {
        RaycastHit hit;
        // Casts from the mouse through the main camera and floors the hit point like
        // worldPositionToGridIndex. Any collider counts, so the cell may lie outside the grid.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);



        if (Physics.Raycast(ray, out hit))
        {
            selectedCell = new Vector2(Mathf.Floor(hit.point.x / cell_size), Mathf.Floor(hit.point.z / cell_size));

            return true;
        }

        selectedCell = Vector2.zero;

        return false;
    }

    public bool isCellInBounds(Vector2 cell)
    {
        return (cell.x < 0 || cell.x >= num_cells_wide || cell.y < 0 || cell.y >= num_cells_long) ? false : true;
    }

    public bool isThisCellOccupied(Vector2 cell)
    {
        // True for any blocking cell, including obstacles and lava. None of these queries check
        // that the index is in bounds.
        return occupiedCells[(int)cell.x][(int)cell.y];
    }

    public bool isCellOccupiedByCharacter(Vector2 cell)
    {
        return characterGrid[(int)cell.x][(int)cell.y] == null ? false : true;
    }

    public bool isCellOccupiedByLava(Vector2 cell)
    {
        return lavaCells[(int)cell.x][(int)cell.y];
    }
}

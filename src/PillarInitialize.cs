using UnityEngine;

/// <summary>
/// Adds no behaviour of its own. It looks up the grid in Start.
/// </summary>
public class PillarInitialize : ObstructionInitialize
{
    GridThing grid;

    // Use this for initialization
    void Start()
    {
        grid = GameObject.FindWithTag("Environment").GetComponent<GridThing>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}

using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

/// <summary>
/// Player movement uses the base MovementController behaviour.
/// </summary>
public class PlayerMovementController : MovementController
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}

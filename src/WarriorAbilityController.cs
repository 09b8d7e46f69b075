using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Windows;


/// <summary>
/// Inherits all behaviour from AbilityController.
/// </summary>
public class WarriorAbilityController : AbilityController
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}

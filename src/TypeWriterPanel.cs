using TMPro;
using UnityEngine;

/// <summary>
/// An empty component. It has no behaviour.
/// </summary>
public class TypeWriterPanel : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

using TMPro;
using UnityEngine;

/// <summary>
/// Only caches its text component. It never writes any text.
/// </summary>
public class TimerTextController : MonoBehaviour
{
    public LevelManager levelManager;

    private TextMeshProUGUI textMesh;
    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMeshProUGUI>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

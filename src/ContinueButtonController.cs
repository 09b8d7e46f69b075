using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ContinueButtonController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// After the last scene in the build, this wraps back to scene index 0.
    /// </summary>
    public void nextLevel() {
        GameController.loadNextLevel();  
    }
}

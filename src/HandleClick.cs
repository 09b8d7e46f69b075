using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HandleClick : MonoBehaviour
{
    public int value;

    public AbilityController abilityController;

    // Start is called before the first frame update
    void Start()
    {
        // Start registers the listener and then hides the button. LevelManager.createUI shows it
        // again when it is needed.
        GetComponent<Button>().onClick.AddListener(passToAbilityControl);

        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void passToAbilityControl()
    {
        // value is the index into the current character's abilities. createUI sets it along with
        // abilityController.
        abilityController.handleAbilityStart(value);
    }
}

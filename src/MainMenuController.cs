/*
 * Toggles between the main menu panel and the character name panel by setting their active state,
 * starting on the main menu. startGame copies the four name fields into GameController's static
 * fields and then loads the next scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class MainMenuController : MonoBehaviour
{

    public GameObject mainMenuScreen;
    public GameObject characterNameScreen;

    public TMPro.TextMeshProUGUI warriorNameInput;
    public TMPro.TextMeshProUGUI knightNameInput;
    public TMPro.TextMeshProUGUI wizardNameInput;
    public TMPro.TextMeshProUGUI thiefNameInput;

    // Start is called before the first frame update
    void Start()
    {
        switchToMainMenuScreen();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void showMainMenuScreen() {
        this.mainMenuScreen.SetActive(true);
    }

    void hideMainMenuScreen() {
        this.mainMenuScreen.SetActive(false);
    }

    void showCharacterNameScreen() {
        this.characterNameScreen.SetActive(true);
    }

    void hideCharacterNameScreen() {
        this.characterNameScreen.SetActive(false);
    }

    public void switchToMainMenuScreen() {
        hideCharacterNameScreen();
        showMainMenuScreen();
    }

        public void switchToCharacterNameScreen() {
        showCharacterNameScreen();
        hideMainMenuScreen();
    }

    public void startGame() {
        //get name input
        GameController.warriorName = this.warriorNameInput.text;
    GameController.wizardName = this.wizardNameInput.text;
    GameController.thiefName = this.thiefNameInput.text;
    GameController.knightName = this.knightNameInput.text;
        // The names are written to static fields first, so the scene loaded next can read them.
        GameController.loadNextLevel();
    }
}

/*
 * Stores the four hero names entered on the main menu in static fields that persist across scene
 * loads, and switches scenes by build index. Index 0 serves as the main menu, the last index as
 * the lose scene, and loadNextLevel wraps to 0 after the final index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;

public static class GameController {

    public static string warriorName;
    public static string knightName;
    public static string wizardName;
    public static string thiefName;

    public static void loadNextLevel() {

        if (SceneManager.GetActiveScene().buildIndex + 1 < SceneManager.sceneCountInBuildSettings) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        } else {
            SceneManager.LoadScene(0);
        }

    }

    public static void loadMainMenu() {
        SceneManager.LoadScene(0);
    }

    public static void loadLoseScene() {
        SceneManager.LoadScene(SceneManager.sceneCountInBuildSettings - 1);
    }




}

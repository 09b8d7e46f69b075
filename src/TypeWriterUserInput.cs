/*
 * Drives a TypeWriter on the same object from the Space key. Each press before the last line
 * starts the next line, even mid-line. A press on the last line loads the next level, or the main
 * menu when returnToMainMenu is set.
 */
using TMPro;
using UnityEngine;

public class TypeWriterUserInput : MonoBehaviour
{
    private TypeWriter typeWriter;

    public TextMeshProUGUI continueMessage;

    public bool returnToMainMenu;
    // Start is called before the first frame update
    void Start()
    {
        typeWriter = GetComponent<TypeWriter>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!typeWriter.isDone())
        {
            // Key to continue!
            if (Input.GetKeyDown(KeyCode.Space))
            {
                typeWriter.printNextPhrase();
            }

        }
        else
        {
            // isDone turns true as soon as the last line starts, so this press may come before
            // that line finishes printing.
            if (typeWriter.isDone() && Input.GetKeyDown(KeyCode.Space))
            {
                if (!returnToMainMenu)
                {
                    GameController.loadNextLevel();
                }
                else
                {
                    GameController.loadMainMenu();
                }
            }
        }
    }
}

/*
 * Reveals a text asset one line at a time, adding a character whenever a per-frame timer passes
 * typeSpeed. GameController names replace the !warrior, !knight, !wizard and !thief tokens before
 * the text is split on newlines. printNextPhrase moves to the next line and clears the display,
 * and another component decides when to call it.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TypeWriter : MonoBehaviour
{

    public TextAsset script;
    private String[] phrases;

    public float typeSpeed;

    private bool isPrinting;
    /// <summary>
    /// Starts at -1 so that the printNextPhrase call in Start lands on the first line.
    /// </summary>
    private int phraseIndex = -1;
    public TextMeshProUGUI textMesh;

    private float timer;

    private int charIndex = 0;

    private bool isPhraseDone;

    // Start is called before the first frame update
    void Start()
    {
        if (script != null)
        {
            String scriptWithNames = Regex.Replace(script.text, "!warrior", (Match match) =>
            {
                return GameController.warriorName;
            });

            scriptWithNames = Regex.Replace(scriptWithNames, "!knight", (Match match) =>
            {
                return GameController.knightName;
            });

            scriptWithNames = Regex.Replace(scriptWithNames, "!wizard", (Match match) =>
            {
                return GameController.wizardName;
            });

            scriptWithNames = Regex.Replace(scriptWithNames, "!thief", (Match match) =>
            {
                return GameController.thiefName;
            });

            phrases = scriptWithNames.Split('\n');
        }

        printNextPhrase();

    }

    // Update is called once per frame
    void Update()
    {
        // Once the whole current line is shown, printing stops until printNextPhrase is called.
        if (phrases[phraseIndex].Length <= charIndex)
        {
            isPrinting = false;
            timer = 0.0f;
            isPhraseDone = true;
            return;
        }

        if (isPrinting)
        {
            timer += Time.deltaTime;

            if (timer > typeSpeed)
            {
                // The timer resets to zero, so at most one character appears per frame.
                timer = 0;
                textMesh.text += phrases[phraseIndex][charIndex++];
            }
        }
    }

    public bool isDone()
    {
        // True while the last line is current; with 3 lines this holds from phraseIndex 2 onward.
        return ((phraseIndex + 1) >= (phrases.Length));
    }

    public bool isPhrasePrinting()
    {
        return isPrinting;
    }

    public void printNextPhrase()
    {
        charIndex = 0;
        phraseIndex++;
        textMesh.text = "";
        isPrinting = true;
    }
}

/*
 * Runs a turn-based battle on a GridThing. Start sizes the grid, initializes the tagged player and
 * enemy characters with their team and cell, registers them, then lets tagged obstructions and
 * lava claim cells. characters and characterObjects are parallel arrays sharing one index, which
 * current_player walks in order. Update starts each turn once, builds ability UI for player
 * characters, and moves to the next living character when the turn ends or its character dies.
 * Each frame it also checks whether a team has no living opponents, then shows the win or lose
 * screen once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class LevelManager : MonoBehaviour
{
    public GameObject actionExpendedMessage;

    // Level generation constants
    private const int PLAYER_TEAM_ID = 1;
    /// <summary>
    /// Team IDs are stored on each Character, and hasTeamWon, createUI and the end screens compare
    /// against these values.
    /// </summary>
    private const int AI_TEAM_ID = 2;

    //Prefabs
    public GameObject lavaPrefab;
    public GameObject pillarPrefab;
    public GameObject warriorPrefab;
    public GameObject knightPrefab;
    public GameObject wizardPrefab;
    public GameObject thiefPrefab;

    //UI Ability Sprites
    public Sprite activeAttackSprite;
    public Sprite inactiveAttackSprite;

    public Sprite activeHealSprite;
    public Sprite inactiveHealSprite;

    public Sprite activePushSprite;
    public Sprite inactivePushSprite;

    public Sprite activeFireballSprite;
    public Sprite inactiveFireballSprite;

    public Sprite activeSneakSprite;
    public Sprite inactiveSneakSprite;

    // used to prevent people from playing the game during animations
    public static bool turnLock = false;

    public GameObject fireballPrefab;

    public GameObject skeletonPrefab;

    public GameObject summonerPrefab;

    /// <summary>
    /// These are the scene objects in turn order. Entry i holds the Character at characters[i], so
    /// both arrays must stay the same length.
    /// </summary>
    public GameObject[] characterObjects;

    public Character[] characters;

    public GridThing grid;

    public Camera mainCamera;

    public Transform canvas;

    public GameObject endTurnButton;

    public GameObject cancelAbilityButton;

    public GameObject uiChargesLeftParent;

    public GameObject uiCooldownParent;

    public GameObject uiCharacterTurnMessage;

    public GameObject uiWinScreen;

    public GameObject uiLoseScreen;

    public bool isGameOver;

    public GameObject abilityButtonsParent;
    /// <summary>
    /// Index into both character arrays of the character whose turn it is.
    /// </summary>
    private int current_player;
    /// <summary>
    /// Set once startTurn and createUI have run, so they happen once per turn. It is cleared when
    /// the turn passes on.
    /// </summary>
    private bool current_player_has_started_turn;
    /// <summary>
    /// Stays 0 until a team wins, then holds PLAYER_TEAM_ID or AI_TEAM_ID to choose the end screen.
    /// </summary>
    private int winning_team = 0;

    private void Start()
    {
        endTurnButton.GetComponent<Button>().onClick.AddListener(handleEndTurn);

        // A 20 by 20 map with 2-unit cells gives a 10 by 10 grid. This must come before the
        // position conversions below, since they divide by the grid's cell size.
        grid.Initialize(20, 20, 2);

        cancelAbilityButton.SetActive(false);

        GameObject[] players = GameObject.FindGameObjectsWithTag("PlayerCharacter");
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("EnemyCharacter");

        // Players take the low indices and enemies follow, which fixes the turn order.
        characters = new Character[players.Length + enemies.Length];
        characterObjects = new GameObject[players.Length + enemies.Length];
        int start_index = 0;

        foreach (GameObject obj in players)
        {
            // A character anywhere inside a cell is assigned to that cell.
            Vector2 characterPosition = grid.worldPositionToGridIndex(obj.transform.position);

            characterObjects[start_index] = obj;
            characters[start_index++] = obj.GetComponent<Character>();

            Character character = obj.GetComponent<Character>();

            // Initialize may set characterName itself (ThiefCharacter sets "Thief"), so the
            // custom-name checks below must follow it. A null or empty stored name keeps the class
            // default.
            character.Initialize(this, PLAYER_TEAM_ID, grid, characterPosition);
            
            // Check if custom name is available
            if (string.Equals(character.characterName, "Warrior") && GameController.warriorName != null && !string.Equals("", GameController.warriorName))
            {
                character.characterName = GameController.warriorName;
            }else if (string.Equals(character.characterName, "Wizard") && GameController.wizardName != null && !string.Equals("", GameController.wizardName))
            {
                character.characterName = GameController.wizardName;
            }
            else if (string.Equals(character.characterName, "Knight") && GameController.knightName != null && !string.Equals("", GameController.knightName))
            {
                character.characterName = GameController.knightName;
            } else if (string.Equals(character.characterName, "Thief") && GameController.thiefName != null && !string.Equals("", GameController.thiefName))
            {
                character.characterName = GameController.thiefName;
            }
        }

        foreach (GameObject obj in enemies)
        {
            Vector2 characterPosition = grid.worldPositionToGridIndex(obj.transform.position);
            characterObjects[start_index] = obj;
            characters[start_index++] = obj.GetComponent<Character>();
            // Enemies keep whatever name their Initialize gives them.
            obj.GetComponent<Character>().Initialize(this, AI_TEAM_ID, grid, characterPosition);
        }



        // Characters claim their cells before obstructions and lava, which then set the same
        // occupancy flags.
        grid.placeCharacters(characters);

        GameObject[] obstructions = GameObject.FindGameObjectsWithTag("Obstruction");

        foreach (GameObject obstruction in obstructions)
        {
            obstruction.GetComponent<ObstructionInitialize>().Initialize(obstruction.transform.position, grid);
        }

        GameObject[] lavas = GameObject.FindGameObjectsWithTag("Lava");

        foreach (GameObject lava in lavas)
        {
            lava.GetComponent<LavaInitializer>().Initialize(grid.worldPositionToGridIndex(lava.transform.position));
        }
    }

    /// <summary>
    /// Scatters pillars and then lava at random, keeping a piece only if every free neighbour it
    /// checks still has a path to homeCell, then places both teams. Integer Random.Range excludes
    /// its maximum, so Range(3, 6) gives 3, 4 or 5 pieces. Each loop runs until its count is met.
    /// </summary>
    private void generateLevel(int pillarsMin, int pillarsMax, int lavaMin, int lavaMax, GridThing grid, Vector2 homeCell, GameObject[] playerCharacters, GameObject[] enemyCharacters)
    {
        //random position generation
        //make sure a connected path exists distance travelled = cost
        Vector2[] adjacency = new Vector2[] { new Vector2(0, 1), new Vector2(0, -1), new Vector2(1, 0), new Vector2(-1, 0) };

        // Records every cell already tried, whether it was kept or rejected, so no cell is drawn
        // twice.
        HashSet<Vector2> positionHasBeenUsed = new HashSet<Vector2>();

        int pillars = Random.Range(pillarsMin, pillarsMax);
        int lava = Random.Range(lavaMin, lavaMax);

        int index = 0;
        while (index < pillars)
        {
            int col = Random.Range(0, grid.num_cells_wide);
            int row = Random.Range(0, grid.num_cells_long);
            Vector2 spawnLoc = new Vector2(col, row);
            if (!positionHasBeenUsed.Contains(spawnLoc))
            {
                bool canPlace = true;
                // The pillar is placed before the check so the path search sees its cell as
                // blocked. A rejected pillar is removed with Destruct, which unblocks the cell.
                GameObject Pillar = Instantiate(pillarPrefab);
                Pillar.GetComponent<ObstructionInitialize>().Initialize(spawnLoc, grid);

                foreach (Vector2 dir in adjacency)
                {
                    Vector2 adjacentCell = spawnLoc + dir;
                    if (grid.isCellInBounds(adjacentCell) && !grid.isThisCellOccupied(adjacentCell))
                    {
                        // Neighbours that are blocked or off the grid are skipped. The loop stops
                        // at the first neighbour with no path, and that rejects the cell.
                        canPlace = MovementController.findShortestPath(adjacentCell, homeCell, grid) != null;//path exists from adjacentCell to home cell
                    }
                    if (!canPlace)
                    {
                        break;
                    }
                }
                if (canPlace)
                {
                    index++;
                }
                else
                {
                    Pillar.GetComponent<ObstructionInitialize>().Destruct();
                }

                // Rejected cells are recorded too, so a failing cell is never drawn again.
                positionHasBeenUsed.Add(spawnLoc);
            }
        }

        index = 0;
        while (index < lava)
        {
            int col = Random.Range(0, grid.num_cells_wide);
            int row = Random.Range(0, grid.num_cells_long);
            Vector2 spawnLoc = new Vector2(col, row);
            if (!positionHasBeenUsed.Contains(spawnLoc))
            {
                bool canPlace = true;
                GameObject Lava = Instantiate(lavaPrefab);
                // Lava uses the same trial placement, and LavaInitializer.Destruct clears both its
                // flags on rejection.
                Lava.GetComponent<LavaInitializer>().Initialize(spawnLoc);

                foreach (Vector2 dir in adjacency)
                {
                    Vector2 adjacentCell = spawnLoc + dir;
                    if (grid.isCellInBounds(adjacentCell) && !grid.isThisCellOccupied(adjacentCell))
                    {
                        canPlace = MovementController.findShortestPath(adjacentCell, homeCell, grid) != null;
                    }
                    if (!canPlace)
                    {
                        break;
                    }
                }
                if (canPlace)
                {
                    index++;
                }
                else
                {
                    Lava.GetComponent<LavaInitializer>().Destruct();
                }

                positionHasBeenUsed.Add(spawnLoc);
            }
        }


        // Both calls share characterIndex, so enemies are written after the players. Players fill
        // from row 0 upward and enemies from the last row downward.
        int characterIndex = 0;
        generateCharacterPlacements(playerCharacters, 0, 1, ref characterIndex, PLAYER_TEAM_ID);
        generateCharacterPlacements(enemyCharacters, grid.num_cells_long - 1, -1, ref characterIndex, AI_TEAM_ID);
    }

    /// <summary>
    /// Writes into characters and characterObjects at characterIndex, so both arrays must already
    /// be long enough.
    /// </summary>
    public void generateCharacterPlacements(GameObject[] characters, int startingRow, int incrementAmount, ref int characterIndex, int teamID)
    {
        Vector2[] adjacency = new Vector2[] { new Vector2(0, 1), new Vector2(0, -1), new Vector2(1, 0), new Vector2(-1, 0) };

        int spawningRow = startingRow;
        int spawningColumn = 0;
        foreach (GameObject obj in characters)
        {
            // Each character rescans from startingRow and column 0, taking the first free cell
            // with no character on any of its four sides. On an empty row 0 the first player lands
            // on (0,0). The second skips (0,0) as occupied and (1,0) as adjacent, so it lands on
            // (2,0).
            spawningRow = startingRow;
            bool foundPlacement = false;
            while (spawningRow > -1 && spawningRow < grid.num_cells_wide && !foundPlacement)
            {
                while (spawningColumn < grid.num_cells_long)
                {
                    bool canPlace = true;

                    // Cells are (column, row), so rows run along the grid's second index.
                    Vector2 currentCell = new Vector2(spawningColumn, spawningRow);
                    if (grid.isThisCellOccupied(currentCell))
                    {
                        canPlace = false;
                    }
                    else
                    {
                        foreach (Vector2 dir in adjacency)
                        {
                            Vector2 adjacentCell = currentCell + dir;
                            if (grid.isCellInBounds(adjacentCell) && grid.isCellOccupiedByCharacter(adjacentCell))
                            {
                                canPlace = false;
                            }
                        }
                    }
                    
                    if (canPlace)//current cell is open and no adjacent cells are occupied by characters
                    {
                        characterObjects[characterIndex] = obj;
                        this.characters[characterIndex++] = obj.GetComponent<Character>();
                        // placeCharacter reads posInGrid back from the character, so Initialize
                        // must have set it to currentCell.
                        obj.GetComponent<Character>().Initialize(this, teamID, grid, currentCell);
                        grid.placeCharacter(obj.GetComponent<Character>());
                        foundPlacement = true;
                        break;
                    }
                    spawningColumn++;
                }
                spawningRow += incrementAmount;
                // A character for which no cell is found stays unplaced, and characterIndex does
                // not advance.
                spawningColumn = 0;
            }
        }
    }

    /// <summary>
    /// Grows both arrays by copying them into new ones with the new characters appended, so the
    /// newcomers take their turns after every existing character. It only registers them for turns
    /// and win checks and does not touch the grid.
    /// </summary>
    public void addCharacters(GameObject[] newCharacters)
    {
        Character[] newCharacterCopy = new Character[characters.Length + newCharacters.Length];
        GameObject[] newCharacterObjectsCopy = new GameObject[characterObjects.Length + newCharacters.Length];
        for (int i = 0; i < characters.Length; i++)
        {
            newCharacterCopy[i] = characters[i];
            newCharacterObjectsCopy[i] = characterObjects[i];
        }
        int newCharacterIndex = 0;
        for (int i = characters.Length; i < newCharacterCopy.Length; i++)
        {
            newCharacterCopy[i] = newCharacters[newCharacterIndex].GetComponent<Character>();
            newCharacterObjectsCopy[i] = newCharacters[newCharacterIndex++];
        }
        characters = newCharacterCopy;
        characterObjects = newCharacterObjectsCopy;
    }

    public void handleEndTurn()
    {
        // Clicks are ignored while the current character's movement is locked. Otherwise clearing
        // isMyTurn lets Update pass the turn on.
        if (!characterObjects[current_player].GetComponent<MovementController>().movementLock)
        {
            characterObjects[current_player].GetComponent<Character>().isMyTurn = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (characterObjects.Length != 0 && characters.Length != 0)
        {
            if (!isGameOver)
            {
                if (!current_player_has_started_turn)
                {
                    // On the first frame of a turn, the character is started and its UI is built
                    // once.
                    characterObjects[current_player].GetComponent<Character>().startTurn();
                    createUI();
                    current_player_has_started_turn = true;
                }
                else if (((current_player < characterObjects.Length) && !turnLock && !characterObjects[current_player].GetComponent<Character>().isMyTurn) || !characterObjects[current_player].GetComponent<Character>().isAlive)
                {
                    // Reached when the character has ended its turn and no animation holds
                    // turnLock, or at once if it has died.
                    characterObjects[current_player].GetComponent<Character>().isMyTurn = false;

                    tearDownUI();

                    do
                    {
                        // Wraps around and skips dead characters: with 4 characters and
                        // current_player 3, the next index is 4 % 4 = 0.
                        current_player++;
                        current_player %= characterObjects.Length;
                    } while (!characterObjects[current_player].GetComponent<Character>().isAlive);

                    current_player_has_started_turn = false;
                }

                // Check whether a team has defeated the other
                if (hasTeamWon(PLAYER_TEAM_ID))
                {
                    // The player check runs first, so if both sides are wiped out on the same
                    // frame, the player wins.
                    winning_team = PLAYER_TEAM_ID;
                    isGameOver = true;
                }
                else if (hasTeamWon(AI_TEAM_ID))
                {
                    winning_team = AI_TEAM_ID;
                    isGameOver = true;
                }

            }
            else if (!uiWinScreen.activeSelf && !uiLoseScreen.activeSelf)
            {
                // Runs once the game is over; the screen it shows keeps it from running again.
                if (winning_team == PLAYER_TEAM_ID)
                {
                    showWinScreen();
                }
                else if (winning_team == AI_TEAM_ID)
                {
                    showLoseScreen();
                }
            }
        }
    }

    IEnumerator Sleep()
    {
        yield return new WaitForSeconds(1);
    }

    public void createUI()
    {
        // Update UI: Display ability names
        int ability_button_index = 0;
        // Fills one button per ability and stops when either the buttons or the abilities run out.
        // The team check makes it do nothing for AI characters.
        while ((current_player < characterObjects.Length) && (current_player < characters.Length) && ability_button_index < abilityButtonsParent.transform.childCount && ability_button_index < characterObjects[current_player].GetComponent<AbilityController>().abilities.Length && characters[current_player].teamID == PLAYER_TEAM_ID)
        {
            Ability ab = characterObjects[current_player].GetComponent<AbilityController>().abilities[ability_button_index];

            GameObject child = abilityButtonsParent.transform.GetChild(ability_button_index).gameObject;

            child.SetActive(true);
            child.GetComponent<Button>().image.sprite = ab.activeSprite;
            // When clicked, the button passes this index to handleAbilityStart on the current
            // character's AbilityController.
            child.GetComponent<HandleClick>().value = ability_button_index;
            child.GetComponent<HandleClick>().abilityController = characterObjects[current_player].GetComponent<AbilityController>();

            child.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "";
            // The text in child 0 is cleared, and the description controller nested under child 1
            // receives the ability.
            child.transform.GetChild(1).transform.GetChild(0).GetComponent<AbilityDescriptionController>().updateText(ab);

            if (!ab.isUsable())
            {
                child.GetComponent<Button>().image.sprite = ab.inactiveSprite;
            }

            // The charge and cooldown parents are indexed like the buttons, so each needs at least
            // as many children as abilityButtonsParent.
            uiChargesLeftParent.transform.GetChild(ability_button_index).gameObject.SetActive(true);
            uiChargesLeftParent.transform.GetChild(ability_button_index).GetComponent<AbilityChargesTextController>().setChargesAmount(ab.getNumberOfUsesLeft());

            uiCooldownParent.transform.GetChild(ability_button_index).gameObject.SetActive(true);
            uiCooldownParent.transform.GetChild(ability_button_index).GetComponent<AbilityCooldownTextController>().setCooldownStatus(ab.isOnCooldown());

            ability_button_index++;
        }

        // Only player characters get the end-turn button.
        if (current_player < characters.Length && characters[current_player].teamID == PLAYER_TEAM_ID) 
        {
            endTurnButton.SetActive(true);
        }

        // The turn message names every character, AI characters included.
        uiCharacterTurnMessage.GetComponent<CharacterTurnMessageController>().updateCharacterName(characterObjects[current_player].GetComponent<Character>().characterName);
    }

    public void tearDownUI()
    {
        // Hides everything createUI showed, plus the action-expended message, ready for the next
        // character.
        actionExpendedMessage.gameObject.SetActive(false);
        for (int ability_button_index = 0; ability_button_index < abilityButtonsParent.transform.childCount; ability_button_index++)
        {
            abilityButtonsParent.transform.GetChild(ability_button_index).gameObject.SetActive(false);
            uiChargesLeftParent.transform.GetChild(ability_button_index).gameObject.SetActive(false);
            uiCooldownParent.transform.GetChild(ability_button_index).gameObject.SetActive(false);
        }

        endTurnButton.SetActive(false);
    }

    public void hideAbilityUI()
    {
        // Unlike tearDownUI, this shows the action-expended message and leaves the end-turn button
        // up, so the player can still end the turn.
        actionExpendedMessage.gameObject.SetActive(true);
        for (int ability_button_index = 0; ability_button_index < abilityButtonsParent.transform.childCount; ability_button_index++)
        {
            abilityButtonsParent.transform.GetChild(ability_button_index).gameObject.SetActive(false);
            uiChargesLeftParent.transform.GetChild(ability_button_index).gameObject.SetActive(false);
            uiCooldownParent.transform.GetChild(ability_button_index).gameObject.SetActive(false);
        }
    }
    public void showWinScreen()
    {
        tearDownUI();
        uiWinScreen.SetActive(true);
    }

    public void showLoseScreen()
    {
        tearDownUI();
        uiLoseScreen.SetActive(true);
        // Once the lose screen is shown, control passes to GameController.loadLoseScene.
        GameController.loadLoseScene();
    }

    private bool hasTeamWon(int teamID)
    {
        // A team has won when no character of any other team is alive. Dead characters stay in the
        // array and are filtered by isAlive.
        foreach (Character character in characters)
        {
            if (character.teamID != teamID && character.isAlive)
            {
                return false;
            }
        }
        return true;
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;



// <summary>
// Behaviour here is mostly the same as the WarriorCharacter. Try your hardest to refrain
// from adding new behaviour in here, and favour adding features in Character if necessary.
// An example of acceptable behaviour to add in here would be substituting the the Character's
// individual ability types with alternative abilities e.g. swapping RowTargetCleaveAbility
// with SingleTargetStrikeAbility
// </summary>
public class ThiefCharacter : Character
{
    public AbilityController ab;
    public override void Initialize(LevelManager levelManager, int teamID, GridThing grid, Vector2 initialPos)
    {
        characterName = "Thief";
        max_health = 2;
        health = max_health;
        posInGrid = initialPos;
        this.levelManager = levelManager;
        this.grid = grid;
        this.teamID = teamID;

        this.movementController = GetComponent<MovementController>();
        GetComponent<MovementController>().Initialize(grid);

        abilities = new Ability[4];
        abilities[0] = new SneakMeleeAbility(this, "Attack");
        abilities[1] = new HealAbility(this, "Heal");
        abilities[2] = new PushAbility(this, 1, 1, "Push");
        abilities[3] = new SneakAbility(this);
        ab = GetComponent<AbilityController>();
        // It reuses the "Warrior_Idle" string that is passed to AbilityController.Initialize.
        GetComponent<AbilityController>().Initialize(grid, "Warrior_Idle");

        // The hearts canvas is parented to the character so it follows it. It is moved to the
        // anchor's world position once.
        HeartsCanvas = Instantiate(HeartsCanvasPrefab, transform);
        HeartsCanvas.transform.position = HeartsCanvasAnchor.position;
        HeartsCanvas.GetComponent<HeartsCanvasController>().Initialize(max_health, 10f);
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }



}

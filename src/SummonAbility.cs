/*
 * Spawns copies of a prefab in cells around the user, on the user's team, and registers them with
 * the level manager. It targets only the user and uses the base bookkeeping: cooldown 3 and
 * unlimited uses.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ability that instantiates another kind of character (not a player-controlled character).
/// It reuses the fireball animation.
/// </summary>
public class SummonAbility : Ability
{
    private int numberOfSummons;
    private GridThing grid;
    private GameObject summonedObjectType;

    public SummonAbility(Character character, GameObject summonedObjectType, int numberOfSummons) : base(character, 0, 0, 1, 3, -1, "Summon", "Fireball", "FireballTrigger", canTargetSelf: true) {
        this.numberOfSummons = numberOfSummons;
        this.grid = GameObject.FindGameObjectWithTag("Environment").GetComponent<GridThing>();
        this.summonedObjectType = summonedObjectType;
    }

    /// <summary>
    /// Use ability on target character (self), summoning other characters up, down, left, right around self.
    /// </summary>
    /// <param name="target"></param>
    public override void useAbilityOnCharacter(Character target)
    {
        base.useAbilityOnCharacter(target);

        Vector2[] cardinal_directions = new Vector2[] {
            new Vector2(0, 1),
            new Vector2(0, -1),
            new Vector2(1, 0),
            new Vector2(-1, 0) };

        List<GameObject> summoned_characters = new List<GameObject>();

        for (int i = 0; i < this.numberOfSummons; i ++)
        {
            // Offsets cycle through (0,1), (0,-1), (1,0), (-1,0), moving one cell further out per
            // full cycle, using integer division i / 4. With 6 summons, i 0 to 3 land at distance
            // 1, and i 4 and 5 land at (0,2) and (0,-2).
            Vector2 new_position = this.character.posInGrid + (cardinal_directions[i % cardinal_directions.Length] * ((i / cardinal_directions.Length) + 1));
            
            // Out-of-bounds or occupied cells are skipped, not retried, so fewer than
            // numberOfSummons characters may appear.
            if (this.grid.isCellInBounds(new_position) && !this.grid.isThisCellOccupied(new_position))
            {

                GameObject summon = Object.Instantiate(this.summonedObjectType);
                // Each summon is initialized with the user's level manager, team, grid and chosen
                // cell before placeCharacter puts it on the grid.
                summon.GetComponent<Character>().Initialize(
                    this.character.levelManager, 
                    this.character.teamID, 
                    this.grid, 
                    new_position);
                this.grid.placeCharacter(summon.GetComponent<Character>());
                summoned_characters.Add(summon);
            }

        }

        // All summons from this use are added in one call after the loop; the array is empty if no
        // cell fit.
        this.character.levelManager.addCharacters(summoned_characters.ToArray());
    }

}

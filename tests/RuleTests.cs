/*
 * Tests the game's rule layer on a started level: grid path search, which characters each ability
 * may target, charges and cooldowns, push collisions, fireball line of sight and the ability
 * description text. Each test starts the level with Play.Start, finds characters by type, then
 * sets their health or position directly and reads the results. Place moves a character by
 * rewriting both grid arrays and its transform, so the board and the character agree. Push uses an
 * ability and then runs the Engine for 2 before any assertion reads positions or health.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: paths, targeting, cooldowns and charges, push, line of sight, descriptions.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PathSearchGoesAroundBlockedCellsWithinTheMovementLimit()
    {
        Play.Start(Play.Level);
        GridThing grid = Play.Grid;
        Vector2 start = new Vector2(5, 4), dest = new Vector2(5, 6);

        // The pillar at (5,5) and the lava at (6,5) leave only the way round by x = 4: four moves.
        var around = new List<Vector2> { start, new Vector2(4, 4), new Vector2(4, 5), new Vector2(4, 6), dest };
        // The detour has five cells and four moves. Limits of 10 and 5 both find it, but 4 does
        // not. So a limit equal to the move count is not enough.
        Assert.Equal(around, MovementController.findShortestPath(start, dest, grid, 10));
        Assert.Equal(around, MovementController.findShortestPath(start, dest, grid, 5));
        Assert.Null(MovementController.findShortestPath(start, dest, grid, 4));
        // A destination on the pillar itself gives null even with a generous limit.
        Assert.Null(MovementController.findShortestPath(start, new Vector2(5, 5), grid, 10));

        // Out of reach, the explored path ending nearest the destination; in reach, the shortest path.
        Assert.Equal(around.Take(4), MovementController.findPathClosestTo(start, dest, grid, 4));
        Assert.Equal(around, MovementController.findPathClosestTo(start, dest, grid, 10));
    }

    [Fact]
    public void TargetsFollowEuclideanRangeAndTheTeamRulesOfEachAbility()
    {
        Host host = Play.Start(Play.Level);
        WarriorCharacter warrior = Play.Find<WarriorCharacter>();
        KnightCharacter knight = Play.Find<KnightCharacter>();
        ThiefCharacter thief = Play.Find<ThiefCharacter>();
        SkeletonCharacter skeleton = Play.Find<SkeletonCharacter>();
        // Abilities are indexed by slot, so sneak is the thief's fourth.
        Ability melee = warrior.abilities[0], heal = warrior.abilities[1], push = warrior.abilities[2], sneak = thief.abilities[3];

        // Range 1 reaches the side of the warrior at (2,2), not the diagonal.
        host.Run("press Ability 1");
        AbilityController controller = warrior.GetComponent<AbilityController>();
        // Pressing "Ability 1" selects abilities[0], the same object as melee.
        Assert.Same(melee, controller.selectedAbility);
        Place(skeleton, 3, 3);
        // (3,3) is diagonal to (2,2), at distance √2 ≈ 1.41, which is beyond range 1. (2,3) is at
        // exactly 1.
        Assert.False(controller.canUseAbility(new Vector2(3, 3)));
        Place(skeleton, 2, 3);
        Assert.True(controller.canUseAbility(new Vector2(2, 3)));

        // Melee accepts the foe but neither the ally knight nor the warrior itself.
        Assert.True(melee.isValidTarget(skeleton));
        Assert.False(melee.isValidTarget(knight));
        Assert.False(melee.isValidTarget(warrior));

        // Heal: allies and self, and only below full health; never foes.
        Assert.False(heal.isValidTarget(knight));
        Assert.False(heal.isValidTarget(warrior));
        knight.health = 2;
        warrior.health = 2;
        skeleton.health = 2;
        // Dropping each character to 2 health makes heal valid on the ally and on self, but still
        // not on the foe.
        Assert.True(heal.isValidTarget(knight));
        Assert.True(heal.isValidTarget(warrior));
        Assert.False(heal.isValidTarget(skeleton));

        // Push accepts foe and ally alike, but never its own user.
        Assert.True(push.isValidTarget(skeleton));
        Assert.True(push.isValidTarget(knight));
        Assert.False(push.isValidTarget(warrior));

        // Sneak can only target the thief itself.
        Assert.True(sneak.isValidTarget(thief));
        Assert.False(sneak.isValidTarget(warrior));
        Assert.False(sneak.isValidTarget(skeleton));

        // A sneaking thief can be targeted by no one, foe or friend; a dead knight neither.
        thief.health = 1;
        sneak.useAbilityOnCharacter(thief);
        Assert.False(thief.isTargetable);
        Assert.False(skeleton.abilities[0].isValidTarget(thief));
        Assert.False(heal.isValidTarget(thief));

        knight.health = 0;
        // The engine is stepped once after health reaches zero, before isAlive and the target
        // checks are read.
        Engine.Step();
        Assert.False(knight.isAlive);
        Assert.False(push.isValidTarget(knight));
        Assert.False(heal.isValidTarget(knight));
    }

    [Fact]
    public void ChargesAndCooldownsDecideWhetherAnAbilityIsUsable()
    {
        Host host = Play.Start(Play.Level);
        WarriorCharacter warrior = Play.Find<WarriorCharacter>();
        KnightCharacter knight = Play.Find<KnightCharacter>();
        ThiefCharacter thief = Play.Find<ThiefCharacter>();
        Ability melee = warrior.abilities[0], heal = warrior.abilities[1], sneak = thief.abilities[3];

        // Heal has one charge.
        Assert.True(heal.isUsable());
        knight.health = 2;
        // A knight at 2 ends at 3, a heal of 1. That one use leaves heal depleted.
        heal.useAbilityOnCharacter(knight);
        Assert.Equal(3, knight.health);
        Assert.True(heal.isDepleted());
        Assert.False(heal.isUsable());

        // Sneak has cooldown 2: ready again after two turns' updates.
        Assert.False(sneak.isOnCooldown());
        sneak.useAbilityOnCharacter(thief);
        Assert.True(sneak.isOnCooldown());
        // Right after use the count is 2, and each updateCooldown call lowers it by one, so the
        // second call frees the ability.
        Assert.Equal(2, sneak.getNumberOfTurnsUntilOffCooldown());
        Assert.False(sneak.isUsable());
        sneak.updateCooldown();
        Assert.True(sneak.isOnCooldown());
        Assert.Equal(1, sneak.getNumberOfTurnsUntilOffCooldown());
        sneak.updateCooldown();
        Assert.False(sneak.isOnCooldown());
        Assert.True(sneak.isUsable());

        // Melee's negative cooldown and maxUses: never on cooldown, never out of charges.
        for (int i = 0; i < 3; i++) melee.useAbilityOnCharacter(Play.Find<PlagueDoctorCharacter>());
        Assert.False(melee.isOnCooldown());
        Assert.False(melee.isDepleted());
        Assert.True(melee.isUsable());

        // While the warrior walks its movementLock is held and no ability can be used.
        host.Run("click 2 6");
        Assert.True(warrior.movementController.movementLock);
        Assert.False(melee.isUsable());
        Engine.Run(2);
        Assert.Equal(new Vector2(2, 6), warrior.posInGrid);
        Assert.True(melee.isUsable());
    }

    [Fact]
    public void PushIntoWallPillarOrCharacterHurtsAndStopsWhileOpenGroundDoesNot()
    {
        Play.Start(Play.Level);
        WarriorCharacter warrior = Play.Find<WarriorCharacter>();
        KnightCharacter knight = Play.Find<KnightCharacter>();
        ThiefCharacter thief = Play.Find<ThiefCharacter>();
        SkeletonCharacter skeleton = Play.Find<SkeletonCharacter>();
        SkeletonSummonCharacter summoner = Play.Find<SkeletonSummonCharacter>();
        SkeletonFireballCharacter fireSkeleton = Play.Find<SkeletonFireballCharacter>();
        PlagueDoctorCharacter doctor = Play.Find<PlagueDoctorCharacter>();
        Ability push = knight.abilities[2];

        // The board's edge.
        Place(knight, 4, 1);
        Place(skeleton, 4, 0);
        Push(push, skeleton);
        Assert.Equal(2, skeleton.health);
        Assert.Equal(new Vector2(4, 0), skeleton.posInGrid);
        Assert.Equal(Scenes.CellCentre(new Vector2(4, 0)), skeleton.transform.position);

        // The pillar at (5,5).
        Place(knight, 5, 3);
        Place(summoner, 5, 4);
        Push(push, summoner);
        Assert.Equal(2, summoner.health);
        Assert.Equal(new Vector2(5, 4), summoner.posInGrid);

        // The plague doctor at (8,8): both are hurt and the pushed one stops next to it.
        Place(knight, 6, 8);
        Place(fireSkeleton, 7, 8);
        Push(push, fireSkeleton);
        Assert.Equal(1, fireSkeleton.health);
        Assert.Equal(5, doctor.health);
        Assert.Equal(new Vector2(7, 8), fireSkeleton.posInGrid);
        Assert.Equal(new Vector2(8, 8), doctor.posInGrid);
        Assert.Equal(3, knight.health);

        // The warrior's push moves an ally two free cells without harm.
        Place(thief, 2, 3);
        Push(warrior.abilities[2], thief);
        Assert.Equal(2, thief.health);
        Assert.Equal(new Vector2(2, 5), thief.posInGrid);
        Assert.Same(thief, Play.Grid.characterGrid[2][5]);
        Assert.False(Play.Grid.occupiedCells[2][3]);
        Assert.False(LevelManager.turnLock);
    }

    [Fact]
    public void FireballIsBlockedByPillarsAndCharactersButNotByLava()
    {
        Play.Start(Play.Level);
        GridThing grid = Play.Grid;
        Ability fireball = Play.Find<WizardCharacter>().abilities[2];
        Assert.IsType<FireballAbility>(fireball);
        // Converts a grid index to a world position with a zero offset, the form
        // isPathToTargetObstructed takes.
        Vector3 At(int x, int y) => grid.gridIndexToWorldPosition(new Vector2(x, y), Vector3.zero);

        // Column 6 crosses the lava at (6,5), yet the line is not obstructed. Column 5 crosses the
        // pillar at (5,5) and is obstructed.
        Assert.False(fireball.isPathToTargetObstructed(At(6, 2), At(6, 7), grid));
        Assert.True(fireball.isPathToTargetObstructed(At(5, 2), At(5, 8), grid));
        Assert.True(fireball.isPathToTargetObstructed(At(3, 3), At(3, 8), grid));
    }

    [Fact]
    public void AbilityDescriptionShowsHeadersEffectRangeChargesAndCooldown()
    {
        Host host = Play.Start(Play.Level);
        WarriorCharacter warrior = Play.Find<WarriorCharacter>();
        ThiefCharacter thief = Play.Find<ThiefCharacter>();

        // Pointing at the first ability's label opens its description.
        host.Run("point Label 1");
        AbilityDescriptionController description = Play.Find<AbilityDescriptionController>();

        // Refreshes the panel for the given ability, shows it, and returns the TextMeshPro text
        // exactly as displayed.
        string Shown(Ability ability)
        {
            description.updateText(ability);
            description.show();
            return description.GetComponent<TextMeshProUGUI>().text;
        }

        Ability heal = warrior.abilities[1];
        // Counts are pluralised: "1 charge" but "0 charges". A depleted ability gets an "OUT OF
        // CHARGES" header and a blank line before its name.
        Assert.Equal("Heal\n-Healing: 1\n-Range: 1\n-1 charge left\n-No cooldown", Shown(heal));
        Play.Find<KnightCharacter>().health = 2;
        heal.useAbilityOnCharacter(Play.Find<KnightCharacter>());
        Assert.Equal("OUT OF CHARGES\n\nHeal\n-Healing: 1\n-Range: 1\n-0 charges left\n-No cooldown", Shown(heal));

        // With a cooldown line the text ends in a newline. Without one, as in the warrior's heal,
        // it does not.
        Assert.Equal("Heal\n-Healing: 2\n-Range: 3\n-3 charges left\n-Goes on cooldown for 1 turn\n", Shown(Play.Find<WizardCharacter>().abilities[1]));

        Ability sneak = thief.abilities[3];
        sneak.useAbilityOnCharacter(thief);
        // The header reports the remaining turns, written as "2 turns" here and "1 turn" after one
        // updateCooldown.
        Assert.Equal("ON COOLDOWN (2 turns)\n\nSneak\n-Range: 0\n-Unlimited uses\n-Goes on cooldown for 1 turn\n", Shown(sneak));
        sneak.updateCooldown();
        Assert.StartsWith("ON COOLDOWN (1 turn)\n\nSneak\n", Shown(sneak));
    }

    /// <summary>Moves a character to a cell, keeping the board's records in step.</summary>
    private static void Place(Character character, int x, int y)
    {
        GridThing grid = Play.Grid;
        // The old cell is cleared in both arrays before posInGrid is overwritten, since it is read
        // from posInGrid. Otherwise the old cell would stay occupied and still name this
        // character.
        grid.occupiedCells[(int)character.posInGrid.x][(int)character.posInGrid.y] = false;
        grid.characterGrid[(int)character.posInGrid.x][(int)character.posInGrid.y] = null;
        character.posInGrid = new Vector2(x, y);
        grid.occupiedCells[x][y] = true;
        grid.characterGrid[x][y] = character;
        // The transform is snapped to the new cell's centre so that later position checks compare
        // like with like.
        character.transform.position = Scenes.CellCentre(character.posInGrid);
    }

    /// <summary>
    /// Uses the ability on the target, then runs the Engine for 2 so the push's movement and
    /// collisions are done before the caller asserts.
    /// </summary>
    private static void Push(Ability push, Character target)
    {
        push.useAbilityOnCharacter(target);
        Engine.Run(2);
    }
}

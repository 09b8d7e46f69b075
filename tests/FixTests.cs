/*
 * Checks four foe behaviours in the level scene: when the plague doctor's summon sound plays, a
 * skeleton pushed into lava, the plague doctor moving while its summon waits, and how a foe picks
 * its target. Each test starts the level fresh through Play.Start and drives it with host
 * commands, Engine.Run and direct calls to the characters. It then reads the outcome from the
 * engine log, counted by Play.Seen, and from the grid's occupiedCells and characterGrid arrays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Mended faults of the foes: the summon sound, the lava death, the plague doctor's walk and the choice of target, each through the example's level.</summary>
public class FixTests : GameTest
{
    [Fact]
    public void PlagueDoctorPlaysItsSummonSoundWhenTheSummonAnimationEnds()
    {
        Play.Start(Play.Level);
        Play.Find<PlagueDoctorCharacter>().GetComponent<Animator>().SetTrigger("FireballTrigger");
        Engine.Run(0.5f);
        // Half a second after the trigger the sound has not yet played; it must play once by a
        // second in, when the animation has ended.
        Assert.Equal(0, Play.Seen("sound Plague Doctor: summon"));
        Engine.Run(0.5f);
        Assert.Equal(1, Play.Seen("sound Plague Doctor: summon"));
    }

    [Fact]
    public void FoePushedIntoLavaDiesOnceWithTheLavaAnimationAndTheLavaStaysBlocked()
    {
        Host host = Play.Start(Play.Level);
        host.Run("click 3 4");
        Engine.Run(2);
        host.Run("press Ability 3");
        host.Run("click 3 5");
        Engine.Run(4);

        Assert.False(Play.Find<SkeletonCharacter>().isAlive);
        Assert.Equal(1, Play.Seen("Skeleton animation: LavaDeath"));
        Assert.Equal(0, Play.Seen("Skeleton animation: Death"));
        // The push takes the skeleton from (3, 5) to (3, 6). It dies by lava alone, and the cell
        // stays blocked but holds no character.
        Assert.True(Play.Grid.occupiedCells[3][6]);
        Assert.Null(Play.Grid.characterGrid[3][6]);
    }

    [Fact]
    public void PlagueDoctorWalksTowardTheHeroesWhileItsSummonIsOnCooldown()
    {
        Host host = Play.Start(Play.Level);
        PlagueDoctorCharacter doctor = Play.Find<PlagueDoctorCharacter>();
        Play.PassTurns(host, () => doctor.isMyTurn);
        Play.PassTurns(host, () => !doctor.isMyTurn);
        Assert.Equal(16, doctor.levelManager.characters.Length);
        // At the doctor's second turn its summon is waiting, so it has to walk: it must end at
        // rest on a new cell, with the grid and its position agreeing on that cell.
        Play.PassTurns(host, () => doctor.isMyTurn);
        Vector2 start = doctor.posInGrid;
        Play.PassTurns(host, () => !doctor.isMyTurn);

        Assert.True(doctor.movementController.atrest);
        Assert.NotEqual(start, doctor.posInGrid);
        Assert.Same(doctor, Play.Grid.characterGrid[(int)doctor.posInGrid.x][(int)doctor.posInGrid.y]);
        Assert.Equal(Scenes.CellCentre(doctor.posInGrid), doctor.transform.position);
    }

    [Fact]
    public void FoeGoesForTheWeakestHeroInReachAndAmongEqualHealthTheNearest()
    {
        Play.Start(Play.Level);
        SkeletonCharacter skeleton = Play.Find<SkeletonCharacter>();
        ThiefCharacter thief = Play.Find<ThiefCharacter>();

        // The thief has 2 hearts and is seven steps away; the warrior and the knight have 3 and are three steps away.
        skeleton.findAbilityOnLowestHealthCharacter(skeleton.levelManager.characters, skeleton.abilities[0], out bool canAttack, out List<Vector2> path, out Character target);
        Assert.True(canAttack);
        Assert.Same(thief, target);
        // The path lists the start cell too, so seven steps give 8 entries and three steps give 4.
        Assert.Equal(8, path.Count);

        // With every hero at 3 health the nearest wins, and the warrior, three steps away, is
        // expected.
        thief.health = 3;
        skeleton.findAbilityOnLowestHealthCharacter(skeleton.levelManager.characters, skeleton.abilities[0], out canAttack, out path, out target);
        Assert.Same(Play.Find<WarriorCharacter>(), target);
        Assert.Equal(4, path.Count);
    }
}

/*
 * Plays the example's scenes through Play.Start and the Host's text commands (press, click, hover,
 * type, key, drag, scroll, hold, point, leave), and moves time on with Engine.Run and Engine.Step.
 * It checks the outcome through scene objects found by name, UI text, the grid's arrays and the
 * engine log counted by Play.Seen. Shown, Text and Hearts read the scene. Each test begins with
 * Play.Start, which clears the static names and the turn lock before loading, so no test leans on
 * the ones before it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job of the game, played through the example's scenes as a player would.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Gives null when no scene object has that name. The tests use this both in Assert.Null and,
    /// through the engine's bool conversion, in Assert.True.
    /// </summary>
    static GameObject Shown(string name) => Engine.SceneObjects().Find(g => g.name == name);

    /// <summary>
    /// Throws if no object of that name is shown, so it is used only where the text must exist.
    /// </summary>
    static string Text(string name) => Shown(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// One letter per child of the heart canvas, in child order: F for a full-heart sprite and E
    /// for any other. A warrior with 3 hearts at 2 health reads FFE.
    /// </summary>
    static string Hearts(Character c) => string.Concat(Enumerable.Range(0, c.HeartsCanvas.transform.childCount)
        .Select(i => c.HeartsCanvas.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name == "full heart" ? 'F' : 'E'));

    [Fact]
    public void MainMenuOpensOnTheMenuAndPlayAndBackSwitchScreens()
    {
        Host host = Play.Start(Play.MainMenu);
        MainMenuController menu = Play.Find<MainMenuController>();
        Assert.True(menu.mainMenuScreen.activeSelf);
        Assert.False(menu.characterNameScreen.activeSelf);

        host.Run("press Play");
        Assert.False(menu.mainMenuScreen.activeSelf);
        Assert.True(menu.characterNameScreen.activeSelf);

        host.Run("press Back");
        Assert.True(menu.mainMenuScreen.activeSelf);
        Assert.False(menu.characterNameScreen.activeSelf);
    }

    /// <summary>
    /// The knight's field is left untyped, so its name must stay the default Knight while the three
    /// typed names reach the level through GameController.
    /// </summary>
    [Fact]
    public void NamesTypedInTheMenuReachTheLevelAndAnEmptyNameKeepsTheDefault()
    {
        Host host = Play.Start(Play.MainMenu);
        host.Run("press Play");
        host.Run("type Warrior Aragorn");
        host.Run("type Wizard Merlin");
        host.Run("type Thief Vex");
        host.Run("press Start");
        Assert.Equal(Play.Story, Play.Scene);

        // Each Space moves the story on one line, and the third loads the level.
        for (int i = 0; i < 3; i++) host.Run("key Space");
        Assert.Equal(Play.Level, Play.Scene);
        Assert.Equal("Aragorn", Play.Find<WarriorCharacter>().characterName);
        Assert.Equal("Knight", Play.Find<KnightCharacter>().characterName);
        Assert.Equal("Merlin", Play.Find<WizardCharacter>().characterName);
        Assert.Equal("Vex", Play.Find<ThiefCharacter>().characterName);
    }

    [Fact]
    public void StoryTypesEachLineLetterByLetterWithTheNamesAndSpaceMovesOn()
    {
        Host host = Play.Start(Play.MainMenu);
        (GameController.warriorName, GameController.knightName, GameController.wizardName, GameController.thiefName) = ("Aragorn", "Bors", "Merlin", "Vex");
        Engine.LoadScene(Play.Story);
        Engine.Run(0.1f);
        string first = "Darkness has fallen over the crypt, and the dead walk again.";
        // After 0.1 seconds only the first few letters are shown. In StartsWith the shown text is
        // the expected prefix and the full line is the string that must begin with it.
        Assert.InRange(Text("Story Text").Length, 1, 5);
        Assert.StartsWith(Text("Story Text"), first);
        // Three seconds are enough for the whole sixty-letter line to be typed out.
        Engine.Run(3);
        Assert.Equal(first, Text("Story Text"));

        host.Run("key Space");
        Engine.Run(3);
        Assert.Equal("Aragorn and Bors lead the way into the ruins.", Text("Story Text"));
        host.Run("key Space");
        Engine.Run(3);
        Assert.Equal("Merlin readies a fireball while Vex slips into the shadows.", Text("Story Text"));
        host.Run("key Space");
        Assert.Equal(Play.Level, Play.Scene);

        // The victory story takes two Space presses before it goes back to the main menu.
        Engine.LoadScene(Play.VictoryStory);
        host.Run("key Space");
        host.Run("key Space");
        Assert.Equal(Play.MainMenu, Play.Scene);
    }

    [Fact]
    public void LevelSetsUpTheBoardTheTeamsAndTheObstacles()
    {
        Play.Start(Play.Level);
        GridThing grid = Play.Grid;
        Assert.Equal((10, 10, 2), (grid.num_cells_wide, grid.num_cells_long, grid.cell_size));
        // A 10 by 10 board has 11 lines each way, which makes 22 dividers in all.
        Assert.Equal(22, Engine.SceneObjects().Count(g => g.name == "Divider"));

        Assert.Equal(8, Play.All<Character>().Count);
        foreach (Character c in Play.All<Character>())
        {
            // Tagged heroes are team 1 and every other character is team 2. Each character stands
            // on its own cell centre with a full row of hearts.
            Assert.Equal(c.gameObject.tag == "PlayerCharacter" ? 1 : 2, c.teamID);
            Assert.Same(c, grid.characterGrid[(int)c.posInGrid.x][(int)c.posInGrid.y]);
            Assert.Equal(Scenes.CellCentre(c.posInGrid), c.transform.position);
            Assert.Equal(new string('F', c.max_health), Hearts(c));
        }
        foreach (Vector2 cell in Scenes.Pillars.Concat(Scenes.Lava))
        {
            Assert.True(grid.isThisCellOccupied(cell));
            // Pillars and lava both block a cell, but only the lava cells answer as lava.
            Assert.Equal(Scenes.Lava.Contains(cell), grid.isCellOccupiedByLava(cell));
        }

        // A map 20 wide (x) and 12 long (z): 11 lines across x span the length, 7 across z span the width.
        grid.Initialize(20, 12, 2);
        // Skip(22) leaves out the first board's dividers, which the test takes to come first in
        // the list.
        var lines = Engine.SceneObjects().Where(g => g.name == "Divider").Skip(22).Select(g => g.transform).ToList();
        // Along x the 20 units make 10 cells, which gives lines at x = 0, 2, ..., 20. Each is
        // centred at z = 6, half of the length 12.
        Assert.Equal(Enumerable.Range(0, 11).Select(i => new Vector3(2 * i, 0, 6)), lines.Where(l => l.localScale.z == 12).Select(l => l.position));
        // Along z the 12 units make 6 cells, which gives lines at z = 0 to 12 in steps of 2. Each
        // is centred at x = 10, half of the width 20.
        Assert.Equal(Enumerable.Range(0, 7).Select(i => new Vector3(10, 0, 2 * i)), lines.Where(l => l.localScale.x == 20).Select(l => l.position));
    }

    [Fact]
    public void TurnsGoRoundSkippingTheDeadWithTheHudForEachHero()
    {
        Host host = Play.Start(Play.Level);
        ThiefCharacter thief = Play.Find<ThiefCharacter>();
        Engine.Step();
        Assert.Equal("Warrior's Turn", Text("Turn Message"));
        // The hero whose turn it is lights up at 10, while the others stay at 0.
        Assert.Equal(10, Play.Find<WarriorCharacter>().GetComponent<Light>().intensity);
        Assert.Equal(0, thief.GetComponent<Light>().intensity);
        // The warrior has three abilities, so there is no fourth button.
        Assert.Equal(new[] { "attack", "heal", "push" }, new[] { 1, 2, 3 }.Select(i => Shown("Ability " + i).GetComponent<Button>().image.sprite.name));
        Assert.Null(Shown("Ability 4"));
        Assert.Equal(("Unlimited charges", "Charges left: 1", "Ready"), (Text("Charges 1"), Text("Charges 2"), Text("Cooldown 2")));

        // With the knight at 0 health its turn is skipped, so the warrior's End Turn passes
        // straight to the wizard.
        Play.Find<KnightCharacter>().health = 0;
        host.Run("press End Turn");
        Engine.Step();
        Assert.Equal("Wizard's Turn", Text("Turn Message"));
        host.Run("point Label 3");
        // Pointing at the third label shows the fireball's description, with each line after the
        // name starting with a dash.
        Assert.Equal("Fireball\n-Damage: 2\n-Range: 6\n-Unlimited uses\n-Goes on cooldown for 1 turn\n", Text("Description Text"));
        host.Run("leave");
        // Leaving the label removes the description object, so Shown finds nothing.
        Assert.Null(Shown("Description Text"));
        host.Run("press End Turn");
        Engine.Step();
        Assert.Equal("Thief's Turn", Text("Turn Message"));

        host.Run("press Ability 4");
        host.Run("click 8 2");
        Engine.Run(1);
        // Once the sneak is used, Action Expended appears and the ability buttons go, but End Turn
        // stays.
        Assert.True(Shown("Action Expended"));
        Assert.Null(Shown("Ability 1"));
        Assert.True(Shown("End Turn"));

        // One full round later the sneak is still cooling down and shows its inactive sprite.
        // After a second round it is ready again.
        Play.PassTurns(host, () => !thief.isMyTurn);
        Play.PassTurns(host, () => thief.isMyTurn);
        Assert.Equal(("On Cooldown", "sneak (inactive)"), (Text("Cooldown 4"), Shown("Ability 4").GetComponent<Button>().image.sprite.name));
        Play.PassTurns(host, () => !thief.isMyTurn);
        Play.PassTurns(host, () => thief.isMyTurn);
        Assert.Equal(("Ready", "sneak"), (Text("Cooldown 4"), Shown("Ability 4").GetComponent<Button>().image.sprite.name));
    }

    [Fact]
    public void HeroPreviewsAndWalksTheShortestFreePathWithinItsMovement()
    {
        Host host = Play.Start(Play.Level);
        WarriorCharacter warrior = Play.Find<WarriorCharacter>();
        // From the warrior's cell (2, 2) the path to (3, 4) is three steps. It shows four markers,
        // one for each cell of the path counting its start.
        host.Run("hover 3 4");
        Assert.Equal(4, Engine.SceneObjects().Count(g => g.name == "Path Marker"));
        // (5, 5) cannot be reached, so the path markers give way to a single Cannot Move Marker.
        host.Run("hover 5 5");
        Assert.Equal(0, Engine.SceneObjects().Count(g => g.name == "Path Marker"));
        Assert.Single(Engine.SceneObjects(), g => g.name == "Cannot Move Marker");

        // Clicking there and then off the board must leave the warrior where it was and at rest.
        host.Run("click 5 5");
        host.Run("click off");
        Engine.Run(1);
        Assert.Equal(new Vector2(2, 2), warrior.posInGrid);
        Assert.True(warrior.movementController.atrest);

        host.Run("click 3 4");
        Engine.Run(2);
        Assert.Equal(new Vector2(3, 4), warrior.posInGrid);
        Assert.Equal(Scenes.CellCentre(new Vector2(3, 4)), warrior.transform.position);
        Assert.Same(warrior, Play.Grid.characterGrid[3][4]);
        Assert.False(Play.Grid.occupiedCells[2][2]);
        // The three steps cost 3 of the 10 movement points, leaving 7. Ending the turn brings them
        // back to 10.
        Assert.Equal(7, warrior.movementController.movement_remaining);

        host.Run("press End Turn");
        Assert.Equal(10, warrior.movementController.movement_remaining);
    }

    [Fact]
    public void HeroAbilitiesMarkTheirRangeAndCancelOrLandOnTheTarget()
    {
        Host host = Play.Start(Play.Level);
        host.Run("press Ability 1");
        // Readying the attack marks four cells with Useless Markers. Cancel must clear them, reset
        // the readying flag and hide the Cancel button.
        Assert.Equal(4, Engine.SceneObjects().Count(g => g.name == "Useless Marker"));
        host.Run("press Cancel");
        Assert.False(Play.Find<WarriorCharacter>().GetComponent<AbilityController>().isReadyingAbility);
        Assert.Equal(0, Engine.SceneObjects().Count(g => g.name == "Useless Marker"));
        Assert.Null(Shown("Cancel"));

        // Two End Turns pass the turn from the warrior through the knight to the wizard.
        host.Run("press End Turn");
        Engine.Step();
        host.Run("press End Turn");
        Engine.Step();
        WizardCharacter wizard = Play.Find<WizardCharacter>();
        SkeletonFireballCharacter target = Play.Find<SkeletonFireballCharacter>();
        host.Run("press Ability 3");
        Assert.Equal(2, Engine.SceneObjects().Count(g => g.name == "Can Use Marker"));
        host.Run("click 6 7");
        Engine.Run(1);
        // The wizard has turned to face +z, compared to one decimal place of a degree.
        Assert.Equal(0, Quaternion.Angle(wizard.transform.rotation, Quaternion.LookRotation(Vector3.forward)), 1);
        Assert.Equal(1, Play.Seen("Wizard animation: Fireball"));
        Assert.Single(Engine.SceneObjects(), g => g.name == "Fireball");
        // One second in, the fireball is still in flight, so the target keeps its 2 health. The
        // fireball's 2 damage kills it within the next four seconds.
        Assert.Equal(2, target.health);
        Engine.Run(4);
        Assert.False(target.isAlive);
        Assert.Single(Engine.SceneObjects(), g => g.name == "Explosion");
        Engine.Run(2);
        // The explosion and the fireball are both gone two seconds later.
        Assert.DoesNotContain(Engine.SceneObjects(), g => g.name == "Explosion" || g.name == "Fireball");
    }

    [Fact]
    public void SneakAttackDealsThreeWhileSneakingThenShowsTheThief()
    {
        Play.Start(Play.Level);
        ThiefCharacter thief = Play.Find<ThiefCharacter>();
        SkeletonCharacter skeleton = Play.Find<SkeletonCharacter>();
        // Sneak is used directly on the thief. It hides the thief from targeting, sets the
        // sneaking animation flag and switches the mesh to the shadow material.
        thief.abilities[3].useAbilityOnCharacter(thief);
        Assert.False(thief.isTargetable);
        Assert.True(thief.GetComponent<Animator>().GetBool("IsSneaking"));
        Assert.Equal("thief (shadow)", thief.GetComponent<MaterialTransitionController>().meshObject.GetComponent<SkinnedMeshRenderer>().material.name);

        thief.abilities[0].useAbilityOnCharacter(skeleton);
        // While sneaking, the attack deals 3, enough to bring the skeleton to 0, and using it ends
        // the sneak.
        Assert.Equal(0, skeleton.health);
        Assert.True(thief.isTargetable);
        Assert.False(thief.GetComponent<Animator>().GetBool("IsSneaking"));
        Assert.Equal("thief", thief.GetComponent<MaterialTransitionController>().meshObject.GetComponent<SkinnedMeshRenderer>().material.name);
        thief.abilities[0].useAbilityOnCharacter(Play.Find<SkeletonFireballCharacter>());
        // Out of sneak the same attack does less: the fireball skeleton, at 2 health as the
        // fireball test shows, drops only to 1.
        Assert.Equal(1, Play.Find<SkeletonFireballCharacter>().health);
    }

    [Fact]
    public void FoeThinksWalksToTheWeakestHeroAndAttacksThenEndsItsTurn()
    {
        Host host = Play.Start(Play.Level);
        SkeletonCharacter skeleton = Play.Find<SkeletonCharacter>();
        ThiefCharacter thief = Play.Find<ThiefCharacter>();
        Play.PassTurns(host, () => skeleton.isMyTurn);
        // After 1.5 seconds of its turn the skeleton has not yet left (3, 5).
        Engine.Run(1.5f);
        Assert.Equal(new Vector2(3, 5), skeleton.posInGrid);
        Play.PassTurns(host, () => !skeleton.isMyTurn);

        // It ends one cell from the thief, the weakest hero, and its attack takes the thief from 2
        // hearts to 1.
        Assert.Equal(1, Vector2.Distance(skeleton.posInGrid, thief.posInGrid));
        Assert.True(skeleton.movementController.atrest);
        Assert.Equal(1, thief.health);
        Assert.Equal(1, Play.Seen("Skeleton animation: Attack"));
    }

    [Fact]
    public void FoeWithNoHeroToReachEndsItsTurnWhereItStands()
    {
        Host host = Play.Start(Play.Level);
        SkeletonCharacter skeleton = Play.Find<SkeletonCharacter>();
        // With every hero untargetable the foe has no target, so it never walks.
        foreach (Character hero in Play.All<Character>().Where(c => c.teamID == 1)) hero.isTargetable = false;
        Play.PassTurns(host, () => skeleton.isMyTurn);
        Play.PassTurns(host, () => !skeleton.isMyTurn);
        Assert.Equal(new Vector2(3, 5), skeleton.posInGrid);
        Assert.Equal(0, Play.Seen("Skeleton animation: Walk"));
    }

    [Fact]
    public void SummonerRaisesSkeletonsAroundItThatJoinTheFoesTurns()
    {
        Host host = Play.Start(Play.Level);
        SkeletonSummonCharacter summoner = Play.Find<SkeletonSummonCharacter>();
        LevelManager level = Play.Find<LevelManager>();
        Play.PassTurns(host, () => summoner.isMyTurn);
        Play.PassTurns(host, () => !summoner.isMyTurn);

        // The level's 8 characters plus the 4 raised skeletons make 12.
        Assert.Equal(12, level.characters.Length);
        foreach (Vector2 cell in new[] { new Vector2(1, 9), new Vector2(1, 7), new Vector2(2, 8), new Vector2(0, 8) })
        {
            Character raised = Play.Grid.characterGrid[(int)cell.x][(int)cell.y];
            Assert.IsType<SkeletonCharacter>(raised);
            Assert.Equal((2, 3), (raised.teamID, raised.health));
            Assert.Contains(raised, level.characters);
        }
        // The first raised skeleton, at index 8, must get a turn of its own; PassTurns fails if it
        // does not come within 120 seconds.
        Play.PassTurns(host, () => level.characters[8].isMyTurn);
    }

    [Fact]
    public void HeartsFollowHealthAndAtZeroTheCharacterDiesOnce()
    {
        Host host = Play.Start(Play.Level);
        WarriorCharacter warrior = Play.Find<WarriorCharacter>();
        Ability skeletonAttack = Play.Find<SkeletonCharacter>().abilities[0];
        skeletonAttack.useAbilityOnCharacter(warrior);
        // One skeleton attack takes the warrior from 3 hearts to 2.
        Assert.Equal("FFE", Hearts(warrior));

        host.Run("press Ability 2");
        // The warrior heals itself on its own cell, back to full.
        host.Run("click 2 2");
        Engine.Run(1.5f);
        Assert.Equal("FFF", Hearts(warrior));

        for (int i = 0; i < 3; i++) skeletonAttack.useAbilityOnCharacter(warrior);
        // Three more hits drop it to 0 and every heart shows empty. Two seconds later it has died
        // once, hidden its hearts and freed its cell.
        Assert.Equal("EEE", Hearts(warrior));
        Engine.Run(2);
        Assert.False(warrior.isAlive);
        Assert.Equal(1, Play.Seen("Warrior animation: Death"));
        Assert.False(warrior.HeartsCanvas.activeSelf);
        Assert.False(Play.Grid.occupiedCells[2][2]);
        Assert.Null(Play.Grid.characterGrid[2][2]);
    }

    [Fact]
    public void AllFoesDeadShowsTheWinScreenAndAllHeroesDeadLoadsTheLoseScene()
    {
        Host host = Play.Start(Play.Level);
        // Setting health to 0 directly is enough: within half a second the win screen shows, and
        // Continue loads the victory story.
        foreach (Character foe in Play.All<Character>().Where(c => c.teamID == 2)) foe.health = 0;
        Engine.Run(0.5f);
        Assert.True(Shown("Win Screen"));
        host.Run("press Continue");
        Assert.Equal(Play.VictoryStory, Play.Scene);

        Play.Start(Play.Level);
        // With every hero at 0 the level loads the lose story by itself, with no screen to press.
        foreach (Character hero in Play.All<Character>().Where(c => c.teamID == 1)) hero.health = 0;
        Engine.Run(0.5f);
        Assert.Equal(Play.LoseStory, Play.Scene);
    }

    [Fact]
    public void CameraPansOnRightDragZoomsOnTheWheelAndOrbitsOnQAndE()
    {
        Host host = Play.Start(Play.Level);
        Transform camera = Camera.main.transform;
        Vector3 anchor = Play.Find<CameraControls>().anchor.position;
        Vector3 start = camera.position;
        host.Run("drag 1 0 1");
        // The drag moves the camera 10 units down x, checked to two decimal places.
        Assert.Equal(start.x - 10, camera.position.x, 2);

        float distance = Vector3.Distance(camera.position, anchor);
        host.Run("scroll 1");
        // A scroll step brings the camera nearer the anchor.
        Assert.True(Vector3.Distance(camera.position, anchor) < distance);

        Vector3 before = camera.position - anchor;
        host.Run("hold Q 1");
        Vector3 after = camera.position - anchor;
        // Holding Q for a second orbits the camera about the anchor. Its horizontal distance must
        // stay the same, and its bearing must turn by 90 degrees, rounded to whole degrees.
        Assert.Equal(Vector2.Distance(Vector2.zero, new Vector2(before.x, before.z)), Vector2.Distance(Vector2.zero, new Vector2(after.x, after.z)), 2);
        Assert.Equal(90, System.Math.Atan2(after.x, after.z) * 180 / System.Math.PI - System.Math.Atan2(before.x, before.z) * 180 / System.Math.PI, 0);
    }

    [Fact]
    public void AnimationEventsPlayTheSoundsAndTheTargetsTakeDamageAnimation()
    {
        Host host = Play.Start(Play.Level);
        host.Run("click 3 4");
        Engine.Run(2);
        // Walking plays footstep sounds. The attack then sounds once and plays the skeleton's
        // TakeDamage animation once.
        Assert.True(Play.Seen("sound Warrior: footstep") > 0);
        host.Run("press Ability 1");
        host.Run("click 3 5");
        Engine.Run(2);
        Assert.Equal(1, Play.Seen("sound Warrior: attack"));
        Assert.Equal(1, Play.Seen("Skeleton animation: TakeDamage"));

        // The knight is hurt first so that the wizard's heal has something to restore.
        Play.Find<KnightCharacter>().health = 2;
        host.Run("press End Turn");
        Engine.Step();
        host.Run("press End Turn");
        Engine.Step();
        host.Run("press Ability 2");
        host.Run("click 4 2");
        Engine.Run(1.5f);
        Assert.Equal(1, Play.Seen("sound Wizard: heal"));
        host.Run("press End Turn");
        Engine.Step();
        host.Run("press Ability 4");
        host.Run("click 8 2");
        Engine.Run(1.5f);
        Assert.Equal(1, Play.Seen("sound Thief: sneak"));
    }

    [Fact]
    public void HudTesterHealsUpToTheMaximumHurtsDownToZeroAndAddsAHeart()
    {
        Host host = Play.Start(Play.Level);
        PlayerStats stats = Play.Find<PlayerStats>();
        // Four hurts from 3 stop at 0 and four heals stop at 3. Add Heart raises the maximum to 4,
        // and one heal then fills it.
        for (int i = 0; i < 4; i++) host.Run("press HUD Hurt");
        Assert.Equal(0, stats.health);
        for (int i = 0; i < 4; i++) host.Run("press HUD Heal");
        Assert.Equal(3, stats.health);
        host.Run("press HUD Add Heart");
        host.Run("press HUD Heal");
        Assert.Equal((4f, 4f), (stats.health, stats.maxHealth));
    }
}

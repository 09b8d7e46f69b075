// The engine's part for this game: the build's scenes and prefabs, made in code as the engine's
// scene files would make them. It only places and wires the game's own components; missing art
// and sounds are blank placeholders that have a name.
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Register hands Engine one builder method per scene; each builder creates that scene's objects in
/// code and sets every field the game's components read, and Level also creates the prefabs its
/// scripts spawn.
/// </summary>
public static class Scenes
{
    /// <summary>The build order: GameController relies on the main menu first and the lose scene last.</summary>
    public static readonly string[] Names = { "Main Menu", "Story", "Level", "Victory Story", "Lose Story" };

    /// <summary>
    /// Through CellCentre the pillar at cell (5, 5) stands at world (11, 0, 11); lava cells below
    /// are placed the same way.
    /// </summary>
    public static readonly Vector2[] Pillars = { new Vector2(5, 5), new Vector2(2, 7) };
    public static readonly Vector2[] Lava = { new Vector2(3, 6), new Vector2(6, 5) };

    /// <summary>
    /// Builders must stay in the order of Names, since Host.Screen looks up a scene's name by its
    /// build index.
    /// </summary>
    public static void Register() => Engine.RegisterScenes(MainMenu, Story, Level, VictoryStory, LoseStory);

    /// <summary>
    /// Cells are two world units square from the origin, and grid y becomes world z: cell (2, 7)
    /// centres at (5, 0, 15). Cells 0 to 9 span 0 to 20, the extent of the floor Level builds.
    /// </summary>
    public static Vector3 CellCentre(Vector2 cell) => new Vector3(cell.x * 2 + 1, 0, cell.y * 2 + 1);

    /// <summary>
    /// All components are added at creation, then the object is parented; a null parent leaves it
    /// at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.SetParent(parent);
        return g;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        // The text sits on its own RectTransform object, so Host's point and type commands treat
        // it as UI.
        var mesh = Make(name, parent, typeof(RectTransform), typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        mesh.text = text;
        return mesh;
    }

    static Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        // Button.image is a plain field, so it must be pointed at the Image on the same object;
        // Host.ShowUi reads the sprite through it.
        GameObject g = Make(name, parent, typeof(RectTransform), typeof(Image), typeof(Button));
        Button button = g.GetComponent<Button>();
        button.image = g.GetComponent<Image>();
        // A null onClick adds no listener, leaving the click to other components such as
        // HandleClick.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Host.Screen prints only root objects named exactly Canvas; each call makes a new one.
    /// </summary>
    static Transform Canvas() => Make("Canvas", null, typeof(RectTransform)).transform;

    static void MainMenu()
    {
        Transform canvas = Canvas();
        // Without an EventSystem, Host cannot set a UI target under the pointer.
        Make("EventSystem", null, typeof(EventSystem));
        var menu = Make("Menu", null, typeof(MainMenuController)).GetComponent<MainMenuController>();

        menu.mainMenuScreen = Make("Main Menu", canvas, typeof(RectTransform));
        MakeButton("Play", menu.mainMenuScreen.transform, menu.switchToCharacterNameScreen);

        // Left active here, as a scene saved mid-edit might be: the menu opens on the main menu anyway.
        menu.characterNameScreen = Make("Character Names", canvas, typeof(RectTransform));
        // Four empty name fields under the character-name screen; Host fills them with commands
        // like "type Warrior NAME".
        Transform names = menu.characterNameScreen.transform;
        menu.warriorNameInput = Text("Warrior", names, "");
        menu.knightNameInput = Text("Knight", names, "");
        menu.wizardNameInput = Text("Wizard", names, "");
        menu.thiefNameInput = Text("Thief", names, "");
        // Back and Start call the menu controller through their listeners; Play above does the
        // same.
        MakeButton("Back", names, menu.switchToMainMenuScreen);
        MakeButton("Start", names, menu.startGame);
    }

    /// <summary>
    /// Only the opening story passes false for returnToMainMenu; the victory and defeat stories
    /// both pass true.
    /// </summary>
    static void Story() => StoryScene("Story.txt", false);

    static void VictoryStory() => StoryScene("VictoryStory.txt", true);

    static void LoseStory() => StoryScene("LoseStory.txt", true);

    static void StoryScene(string scriptFile, bool returnToMainMenu)
    {
        // Panel, typewriter and input reader share one object under a fresh root Canvas.
        GameObject panel = Make("Story Panel", Canvas(), typeof(RectTransform), typeof(TypeWriterPanel), typeof(TypeWriter), typeof(TypeWriterUserInput));
        TypeWriter typeWriter = panel.GetComponent<TypeWriter>();
        // The script is read from the application's base directory while the scene builds, so a
        // missing file throws FileNotFoundException here.
        typeWriter.script = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, scriptFile)));
        typeWriter.typeSpeed = 0.03f;
        // The story text starts empty for the typewriter to fill, while the continue message
        // starts with its wording.
        typeWriter.textMesh = Text("Story Text", panel.transform, "");
        TypeWriterUserInput userInput = panel.GetComponent<TypeWriterUserInput>();
        userInput.continueMessage = Text("Continue Message", panel.transform, "Press Space to continue");
        userInput.returnToMainMenu = returnToMainMenu;
    }

    /// <summary>
    /// A fresh controller is made per character because a behaviour may be attached to one of its
    /// states. Each trigger state is entered from any state, sends its events on entry and returns
    /// to Idle after its length: AttackTrigger plays Attack for 0.6 s and calls PlayAttackSound and
    /// TriggerTargetDamageAnimation on the object's components.
    /// </summary>
    static AnimatorController Controller(StateMachineBehaviour onSummonExit = null)
    {
        var controller = new AnimatorController();
        void State(string name, string trigger, float length, params string[] events) =>
            controller.states.Add(new AnimatorState { name = name, trigger = trigger, length = length, events = events });
        State("Attack", "AttackTrigger", 0.6f, "PlayAttackSound", "TriggerTargetDamageAnimation");
        State("Heal", "HealTrigger", 0.6f, "PlayHealSound");
        State("Push", "PushTrigger", 0.6f);
        State("Fireball", "FireballTrigger", 0.8f);
        State("Sneak", "SneakTrigger", 0.6f);
        State("TakeDamage", "TakeDamageTrigger", 0.4f);
        State("Death", "DeathTrigger", 1f);
        State("LavaDeath", "LavaTrigger", 1f);
        // Walk has no trigger: it is entered from Idle while MoveSpeed is above zero, sends
        // PlayFootstep on entry and again each 0.5 s loop, and returns to Idle once MoveSpeed is
        // zero or below.
        controller.states.Add(new AnimatorState { name = "Walk", whileAboveZero = "MoveSpeed", length = 0.5f, events = new[] { "PlayFootstep" } });
        // The behaviour's OnStateExit runs whenever the animator leaves Fireball, including when
        // another trigger interrupts it.
        if (onSummonExit != null) controller.states.Find(s => s.name == "Fireball").behaviours = new[] { onSummonExit };
        return controller;
    }

    /// <summary>
    /// Each sound is its own AudioSource with a named clip of the given length; isPlaying stays
    /// true for that many seconds after Play.
    /// </summary>
    static AudioSource Sound(GameObject g, string clip, float length, bool playOnAwake = false)
    {
        AudioSource source = g.AddComponent<AudioSource>();
        source.clip = new AudioClip(clip, length);
        source.playOnAwake = playOnAwake;
        return source;
    }

    static void Level()
    {
        // Prefabs
        GameObject divider = Engine.Prefab("Divider");
        GameObject heart = Engine.Prefab("Heart", typeof(RectTransform), typeof(SpriteRenderer), typeof(HeartController));
        // One sprite serves as both the renderer's sprite and fullHeart; Host.ShowBoard counts a
        // heart as full by that sprite's name.
        heart.GetComponent<HeartController>().fullHeart = heart.GetComponent<SpriteRenderer>().sprite = new Sprite("full heart");
        heart.GetComponent<HeartController>().emptyHeart = new Sprite("empty heart");
        GameObject heartsCanvas = Engine.Prefab("Hearts", typeof(RectTransform), typeof(HeartsCanvasController));
        ((RectTransform)heartsCanvas.transform).rect = new Rect(0, 0, 3, 1);
        heartsCanvas.GetComponent<HeartsCanvasController>().HeartPrefab = heart;
        GameObject explosion = Engine.Prefab("Explosion", typeof(FireballExplosionController), typeof(ParticleSystem));
        // The explosion's sound plays on awake, so each spawned explosion logs its sound once; its
        // particles run for the default one-second duration.
        Sound(explosion, "explosion", 1.2f, true);
        GameObject fireball = Engine.Prefab("Fireball", typeof(FireballMovement), typeof(TrailRenderer));
        // Each fireball carries the explosion prefab to spawn.
        fireball.GetComponent<FireballMovement>().explosionPrefab = explosion;
        // These prefab names are the keys Host.Markers matches to draw markers.
        GameObject pathMarker = Engine.Prefab("Path Marker");
        GameObject cannotMoveMarker = Engine.Prefab("Cannot Move Marker");
        GameObject canUseMarker = Engine.Prefab("Can Use Marker");
        GameObject cannotUseMarker = Engine.Prefab("Cannot Use Marker");
        GameObject uselessMarker = Engine.Prefab("Useless Marker");

        // Heroes get the player controllers, path and ability highlighting and footsteps; enemies
        // get the enemy controllers only. With isPrefab the object comes from Engine.Prefab
        // instead of being placed in the scene.
        GameObject MakeCharacter<T>(string name, string tag, Vector2 cell, bool isHero, bool isPrefab = false) where T : Character
        {
            Type[] parts = isHero
                ? new[] { typeof(T), typeof(PlayerMovementController), typeof(PlayerAbilityController), typeof(HighlightAbility), typeof(HighlightPath), typeof(Animator), typeof(Light), typeof(PlayAttackScript), typeof(PlayFootstepScript) }
                : new[] { typeof(T), typeof(EnemyMovementController), typeof(EnemyAbilityController), typeof(Animator), typeof(Light), typeof(PlayAttackScript) };
            GameObject g = isPrefab ? Engine.Prefab(name, parts) : Make(name, null, parts);
            g.tag = tag;
            // The character stands on its cell's centre, and both anchors below are set relative
            // to that.
            g.transform.position = CellCentre(cell);
            T character = g.GetComponent<T>();
            character.HeartsCanvasPrefab = heartsCanvas;
            // Hearts float 2.5 units above the character and projectiles start 1 unit above it.
            character.HeartsCanvasAnchor = Make("Hearts Anchor", g.transform).transform;
            character.HeartsCanvasAnchor.position = g.transform.position + new Vector3(0, 2.5f, 0);
            character.projectileAnchor = Make("Projectile Anchor", g.transform).transform;
            character.projectileAnchor.position = g.transform.position + new Vector3(0, 1, 0);
            // Speed and turn rate go to whichever MovementController subclass the object carries.
            MovementController movement = g.GetComponent<MovementController>();
            movement.speed = 8;
            movement.rotationSpeed = 10;
            // Only the plague doctor's Fireball state gets a PlagueSummonTriggerSound behaviour.
            g.GetComponent<Animator>().runtimeAnimatorController = Controller(typeof(T) == typeof(PlagueDoctorCharacter) ? new PlagueSummonTriggerSound() : null);
            PlayAttackScript sounds = g.GetComponent<PlayAttackScript>();
            // Every character gets attack and summon sources; heroes also get heal, sneak and
            // footstep sources and the marker prefabs their highlighters spawn.
            sounds.attackAudioSource = Sound(g, "attack", 0.5f);
            sounds.summonAudioSource = Sound(g, "summon", 1f);
            if (isHero)
            {
                sounds.healAudioSource = Sound(g, "heal", 0.5f);
                sounds.sneakAudioSource = Sound(g, "sneak", 0.5f);
                g.GetComponent<PlayFootstepScript>().audioSource = Sound(g, "footstep", 0.2f);
                HighlightPath path = g.GetComponent<HighlightPath>();
                path.canMoveIndicatorPrefab = pathMarker;
                path.cannotMoveIndicatorPrefab = cannotMoveMarker;
                HighlightAbility highlight = g.GetComponent<HighlightAbility>();
                highlight.canUseAbilityIndicatorPrefab = canUseMarker;
                highlight.cannotUseAbilityIndicatorPrefab = cannotUseMarker;
                highlight.uselessAbilityIndicatorPrefab = uselessMarker;
            }
            return g;
        }

        // Prefabs for pillars and lava created during play, separate from the scene ones placed
        // below.
        GameObject pillarPrefab = Engine.Prefab("Pillar", typeof(PillarInitialize));
        GameObject lavaPrefab = Engine.Prefab("Lava", typeof(LavaInitializer));
        // The spawnable skeleton is built like the scene skeleton, at cell (0, 0), and handed to
        // LevelManager below.
        GameObject skeletonPrefab = MakeCharacter<SkeletonCharacter>("Skeleton", "EnemyCharacter", Vector2.zero, false, true);

        // The board, the camera and the pointer
        GameObject environment = Make("Environment", null, typeof(GridThing));
        environment.tag = "Environment";
        environment.GetComponent<GridThing>().grid_divider = divider;
        // The floor's top face lies at y = 0 (centre −0.05, height 0.1) and spans x and z from 0
        // to 20, the ten by ten cells CellCentre produces.
        BoxCollider floor = Make("Floor", null, typeof(BoxCollider)).GetComponent<BoxCollider>();
        floor.center = new Vector3(10, -0.05f, 10);
        floor.size = new Vector3(20, 0.1f, 20);
        // (10, 0, 10) is the centre of the board, the middle of cells 0 to 9.
        Transform anchor = Make("Camera Anchor", null).transform;
        anchor.position = new Vector3(10, 0, 10);
        // Tagged MainCamera so Camera.main finds it; it sits 24 above and 18 behind the anchor,
        // looking at it.
        GameObject cameraObject = Make("Main Camera", null, typeof(Camera), typeof(CameraControls));
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(10, 24, -8);
        cameraObject.transform.forward = anchor.position - cameraObject.transform.position;
        CameraControls cameraControls = cameraObject.GetComponent<CameraControls>();
        cameraControls.anchor = anchor;
        cameraControls.scroll_sensitivity = 50;
        cameraControls.rotate_sensitivity = 90;
        // Gives Host a pointer target to set over the HUD.
        Make("EventSystem", null, typeof(EventSystem));

        // The characters, the pillars and the lava
        MakeCharacter<WarriorCharacter>("Warrior", "PlayerCharacter", new Vector2(2, 2), true);
        MakeCharacter<KnightCharacter>("Knight", "PlayerCharacter", new Vector2(4, 2), true);
        MakeCharacter<WizardCharacter>("Wizard", "PlayerCharacter", new Vector2(6, 2), true);
        GameObject thief = MakeCharacter<ThiefCharacter>("Thief", "PlayerCharacter", new Vector2(8, 2), true);
        // The thief's mesh starts on its default material, and the special one is kept for
        // switching; Host's legend prints whichever is current.
        MaterialTransitionController materials = thief.AddComponent<MaterialTransitionController>();
        materials.meshObject = Make("Mesh", thief.transform, typeof(SkinnedMeshRenderer));
        materials.defaultMaterial = materials.meshObject.GetComponent<SkinnedMeshRenderer>().material = new Material("thief");
        materials.specialMaterial = new Material("thief (shadow)");
        // Enemies spread over rows 5 to 8; only the summoner and plague doctor get characterName
        // set here.
        MakeCharacter<SkeletonCharacter>("Skeleton", "EnemyCharacter", new Vector2(3, 5), false);
        MakeCharacter<SkeletonFireballCharacter>("Fire Skeleton", "EnemyCharacter", new Vector2(6, 7), false);
        MakeCharacter<SkeletonSummonCharacter>("Summoner", "EnemyCharacter", new Vector2(1, 8), false).GetComponent<Character>().characterName = "Summoner";
        MakeCharacter<PlagueDoctorCharacter>("Plague Doctor", "EnemyCharacter", new Vector2(8, 8), false).GetComponent<Character>().characterName = "Plague Doctor";
        // Scene pillars are tagged Obstruction and scene lava Lava, each at its cell's centre.
        foreach (Vector2 cell in Pillars)
        {
            GameObject pillar = Make("Pillar", null, typeof(PillarInitialize));
            pillar.tag = "Obstruction";
            pillar.transform.position = CellCentre(cell);
        }
        foreach (Vector2 cell in Lava)
        {
            GameObject lava = Make("Lava", null, typeof(LavaInitializer));
            lava.tag = "Lava";
            lava.transform.position = CellCentre(cell);
        }

        // The HUD
        Transform canvas = Canvas();
        // LevelManager receives the grid, camera, canvas, spawn prefabs and an active and inactive
        // sprite for each ability.
        LevelManager level = Make("Level Manager", null, typeof(LevelManager)).GetComponent<LevelManager>();
        level.grid = environment.GetComponent<GridThing>();
        level.mainCamera = cameraObject.GetComponent<Camera>();
        level.canvas = canvas;
        level.fireballPrefab = fireball;
        level.skeletonPrefab = skeletonPrefab;
        level.pillarPrefab = pillarPrefab;
        level.lavaPrefab = lavaPrefab;
        (level.activeAttackSprite, level.inactiveAttackSprite) = (new Sprite("attack"), new Sprite("attack (inactive)"));
        (level.activeHealSprite, level.inactiveHealSprite) = (new Sprite("heal"), new Sprite("heal (inactive)"));
        (level.activePushSprite, level.inactivePushSprite) = (new Sprite("push"), new Sprite("push (inactive)"));
        (level.activeFireballSprite, level.inactiveFireballSprite) = (new Sprite("fireball"), new Sprite("fireball (inactive)"));
        (level.activeSneakSprite, level.inactiveSneakSprite) = (new Sprite("sneak"), new Sprite("sneak (inactive)"));
        level.uiCharacterTurnMessage = Make("Turn Message", canvas, typeof(RectTransform), typeof(TextMeshProUGUI), typeof(CharacterTurnMessageController));
        level.abilityButtonsParent = Make("Ability Buttons", canvas, typeof(RectTransform));
        level.uiChargesLeftParent = Make("Charges", canvas, typeof(RectTransform));
        level.uiCooldownParent = Make("Cooldowns", canvas, typeof(RectTransform));
        // Four ability slots numbered 1 to 4, each a button with no listener of its own plus
        // HandleClick, a hover-aware label and a hidden description.
        for (int i = 1; i <= 4; i++)
        {
            Button button = MakeButton("Ability " + i, level.abilityButtonsParent.transform, null);
            button.gameObject.AddComponent<HandleClick>();
            Text("Label " + i, button.transform, "Ability " + i).gameObject.AddComponent<MouseHoverHandler>();
            GameObject description = Make("Description", button.transform, typeof(RectTransform));
            // Hidden at first, so Host.Screen skips the description until something activates it.
            description.SetActive(false);
            Text("Description Text", description.transform, "").gameObject.AddComponent<AbilityDescriptionController>();
            // Charges and cooldown texts start empty and sit under their own parents, not under
            // the button.
            Text("Charges " + i, level.uiChargesLeftParent.transform, "").gameObject.AddComponent<AbilityChargesTextController>();
            Text("Cooldown " + i, level.uiCooldownParent.transform, "").gameObject.AddComponent<AbilityCooldownTextController>();
        }
        // End Turn and Cancel get no listener here; LevelManager holds them as objects.
        level.endTurnButton = MakeButton("End Turn", canvas, null).gameObject;
        level.cancelAbilityButton = MakeButton("Cancel", canvas, null).gameObject;
        level.actionExpendedMessage = Text("Action Expended", canvas, "Action expended for this turn").gameObject;
        level.actionExpendedMessage.SetActive(false);
        // Continue's listener is nextLevel on a ContinueButtonController added to the button
        // itself; while the win screen is hidden, Press skips its onClick.
        level.uiWinScreen = Text("Win Screen", canvas, "Victory!").gameObject;
        Button continueButton = MakeButton("Continue", level.uiWinScreen.transform, null);
        continueButton.onClick.AddListener(continueButton.gameObject.AddComponent<ContinueButtonController>().nextLevel);
        level.uiWinScreen.SetActive(false);
        // The lose screen has text only and starts hidden.
        level.uiLoseScreen = Text("Lose Screen", canvas, "Defeat...").gameObject;
        level.uiLoseScreen.SetActive(false);

        // The HUD tester
        GameObject stats = Make("Player Stats", null, typeof(PlayerStats), typeof(HealthBarHUDTester));
        HealthBarHUDTester tester = stats.GetComponent<HealthBarHUDTester>();
        Transform hud = Make("HUD Tester", canvas, typeof(RectTransform)).transform;
        MakeButton("HUD Add Heart", hud, tester.AddHealth);
        // Heal and Hurt always pass one heart.
        MakeButton("HUD Heal", hud, () => tester.Heal(1));
        MakeButton("HUD Hurt", hud, () => tester.Hurt(1));
    }
}

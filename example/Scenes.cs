/*
 * Builds the two scenes in code when the host loads them. Register maps an index and a name to a
 * builder. Each builder creates objects with New, adds the game's components and fills the
 * references their scripts read. It does this by plain assignment or, for non-public fields, by
 * reflection through Wire. The ring, bird and tree objects are passed to EngineHost.MakePrefab.
 * Positions given to New are local to the parent, so children such as the touch colliders follow
 * the orbiting camera.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the loading scene (0) and the game scene (1) from the game's classes,
/// every field that their code reads wired as the scenes wire it. Art is a blank placeholder.
/// </summary>
public static class Scenes
{
    public const long MinSettingsVersion = 1;
    /// <summary>
    /// This is read once, when the class is first used; the environment variable overrides the
    /// local default.
    /// </summary>
    public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080";

    public static void Register()
    {
        EngineHost.RegisterScene(0, "loading", Loading);
        EngineHost.RegisterScene(1, "game", Game);
    }

    static void Loading()
    {
        var loader = New("Loading").AddComponent<LoadingScript>();
        var bar = New("Bar", loader.gameObject).AddComponent<Image>();
        bar.fillAmount = 0;
        Wire(loader, "barImage", bar);
        Wire(loader, "serverConnection", Server());
        Wire(loader, "minSettingsVer", MinSettingsVersion);
        // The default settings are read from the application's base directory each time the
        // loading scene is built; a missing file throws here.
        Wire(loader, "defaultSettings", new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "defaultSettings.json"))));
    }

    static void Game()
    {
        RenderSettings.skybox = new Material();
        // One ServerConnection serves both LevelSystem and PointsSystem in this scene; the loading
        // scene made its own in Loading.
        var server = Server();
        var rotationPoint = New("RotationPoint");
        var light = New("Light").AddComponent<EnviromentLightReaction>();
        light.SceneLight = light.gameObject.AddComponent<Light>();
        var audio = New("Audio").AddComponent<AudioManager>();
        audio.source = audio.gameObject.AddComponent<AudioSource>();
        // These names must match what AudioManager.PlaySound is asked for; a name not listed here
        // plays nothing.
        audio.clips = new[] { "loss", "roll", "badge" }.Select(n => new AudioClip { name = n }).ToArray();
        var cloud = New("Cloud", y: 40, z: -300).AddComponent<rotateAround>();
        cloud.Target = rotationPoint;
        cloud.speed = 0.1f;

        // The plane; its child colliders break off in a crash.
        var plane = New("Plane", z: -100, tag: "Player");
        var player = plane.AddComponent<PlayerBehaviour>();
        plane.AddComponent<AudioSource>();
        var body = plane.AddComponent<Rigidbody>();
        player.myCollider = plane.AddComponent<BoxCollider>();
        player.myAnim = plane.AddComponent<Animator>();
        player.movementSpeed = 6;
        player.rotationPoint = rotationPoint;
        New("Wing", plane, x: 1).AddComponent<BoxCollider>();
        New("Tail", plane, z: -1).AddComponent<BoxCollider>();
        player.Graphics = New("Graphics", plane);
        player.GlowParts = New("GlowParts", plane);
        player.trails = new[] { New("TrailLeft", plane), New("TrailRight", plane) };
        player.ExplosionDead = New("ExplosionDead", plane);
        player.SpeedEffect = New("SpeedEffect", plane, active: false);
        player.TimeSlowEffect = New("TimeSlowEffect", plane, active: false);
        player.ImmuneShield = New("ImmuneShield", plane, active: false);
        player.propellor = New("Propellor", plane).AddComponent<Animator>();
        player.ShieldSkill = New("Shield", plane, active: false);
        player.ShieldSkill.AddComponent<BoxCollider>().isTrigger = true;
        player.ShieldSkill.AddComponent<MagicShield>().playerScrpt = player;
        // BrokenParts is a root object, not a child of the plane, so it does not follow the plane
        // when the plane moves.
        player.BrokenParts = New("BrokenParts");

        // The camera rig orbits; the camera looks at the plane and carries the touch colliders.
        var rig = New("CameraRig", y: 10, z: -140);
        player.camFollow = rig.AddComponent<CameraFollow>();
        player.camFollow.rotationPoint = rotationPoint;
        player.camFollow.player = player;
        var cam = New("Main Camera", rig, tag: "MainCamera");
        player.cam = cam.AddComponent<Camera>();
        cam.AddComponent<CameraTarget>().m_TargetOffset = plane.transform;
        cam.AddComponent<CameraShake>();
        var controller = plane.AddComponent<PlayerController>();
        controller.playerScrp = player;
        // This box is local to the camera, 30 units ahead and 200 by 200 units. It covers the
        // whole stub screen of 800 by 600 pixels at 4 pixels a unit, which is 200 by 150 units.
        controller.MovementCollider = Box(New("MovementCollider", cam, z: 30), 200, 200);
        var roll = New("RollCollider", cam, x: 75, y: -50, z: 25);
        // At x 75, y -50 the 20-unit box spans screen points x 660..740 and y 60..140, since x =
        // 400 + 4 × 65..85 and y = 300 + 4 × (-60..-40). At z 25 it is nearer than the movement
        // box at z 30, so a ray through those points meets it first.
        controller.RollCollider = Box(roll, 20, 20);
        roll.AddComponent<RollButton>().playerScr = player;
        plane.AddComponent<OffsetController>();

        // Stages, active until LevelSystem.CheckLevel hides them, with the parents of each lap of obstacles.
        var levelsParent = New("LevelsParent");
        // This makes Stage1 to Stage10 under LevelsParent; index i of this array holds Stage(i+1).
        var stages = Enumerable.Range(1, 10).Select(i => New("Stage" + i, levelsParent)).ToArray();
        var design = New("LevelDesign").AddComponent<LevelDesignScr>();
        design.elr = light;
        design.modulur = 10;
        design.size = 3600;
        design.LevelsParent = levelsParent;
        design.refPoint = New("RefPoint", design.gameObject, z: -100).transform;
        design.TreePrefab = new[] { TreePrefab() };
        // The same ring and bird prefabs go into every level's list.
        var obstacles = new[] { RingPrefab(), Prefab(New("Bird", tag: "Bird")) };
        // Each public field lvl1 to lvl10 must already hold a List<GameObject>; a missing field or
        // a null list throws here.
        for (int i = 1; i <= 10; i++)
        {
            ((List<GameObject>)typeof(LevelDesignScr).GetField("lvl" + i).GetValue(design)).AddRange(obstacles);
        }
        // The array has eleven elements: null, then Rings1 to Rings10, each under the stage of the
        // same number, so ringsParent[3] is Rings3 under Stage3.
        design.ringsParent = LapParents("Rings", stages);
        design.BirdsParent = LapParents("Birds", stages);
        design.TreesParent = LapParents("Trees", stages);

        // The UI.
        var canvas = New("Canvas");
        canvas.AddComponent<GraphicRaycaster>();
        var mainPanel = New("MainPanel", canvas);
        mainPanel.AddComponent<MainPanelBehaviour>();
        // SetTrigger("Deactivate") on this Animator calls shutDown on the panel's scripts after
        // the default clip length of 0.5 seconds.
        mainPanel.AddComponent<Animator>().HostBindEvent("Deactivate", "shutDown");
        Button("Background", mainPanel, new Rect(0, 0, Camera.Width, Camera.Height)).tag = "IgnoreClicksForUnpause";
        Button("ShopButton", mainPanel, new Rect(20, 20, 120, 60));
        Button("LeaderboardButton", mainPanel, new Rect(160, 20, 120, 60));
        // The panel starts inactive, so GameObject.Find and the show command see neither it nor
        // its children until it is activated.
        var lost = New("LostPanel", canvas, active: false);
        var lostPanel = lost.AddComponent<LostPanel>();
        lost.AddComponent<Animator>().HostBindEvent("Deactivate", "shutDown");
        lostPanel.HighScore_Text = Label("LostHighScore", lost);
        lostPanel.circle = New("Circle", lost).AddComponent<Image>();
        lostPanel.countinue = New("Continue", lost);
        lostPanel.AdHideParts = new[] { lostPanel.countinue, New("AdIcon", lost) };
        // Retry has no script or reference; it exists to be found by name while the lost panel is
        // active.
        New("Retry", lost);
        var shop = New("Shop").AddComponent<Shop>();
        shop.ComingSoon = Label("ComingSoon", canvas, "Coming soon").gameObject;
        shop.ComingSoon.SetActive(false);
        New("PauseMenu").AddComponent<PauseMenu>().PausePanel = New("PausePanel", canvas, active: false);
        New("ServicesManager").AddComponent<ServicesManager>();
        New("MainMenu").AddComponent<MainMenu>();

        var next = Trigger("NextLevelCollider");
        next.AddComponent<nextLevelCol>().boxCol = next.GetComponent<Collider>();
        next.SetActive(false);
        Trigger("RollTutorial").AddComponent<RollTutorial>();
        Trigger("ResetPoints").AddComponent<ResetPoints>();
        New("DeadZone", y: -500, tag: "DeadZone").AddComponent<BoxCollider>();

        var levels = New("LevelSystem").AddComponent<LevelSystem>();
        levels.PauseButton = New("PauseButton", canvas, active: false);
        levels.MainMenu = mainPanel;
        levels.rollButton = New("RollButton", canvas, active: false);
        New("RollGlow", canvas);
        levels.rotationPoint = rotationPoint;
        levels.LevelsParent = levelsParent;
        levels.TutorialGuide = New("TutorialGuide", canvas);
        levels.MakeLevelScr = design;
        levels.NextLevelCollider = next;
        levels.Player = player;
        levels.LostPanel = lost;
        levels.GlowParts = player.GlowParts;
        levels.levelNum = Label("LevelNum", canvas);
        levels.LevelManagerIndex = stages;
        levels.skyBox = cam.AddComponent<Skybox>();
        levels.ExposureValue = new[] { 1.2f, 2f, 0.7f, 0.35f };
        levels.RainEffect = New("Rain", active: false);
        levels.rigid = body;
        levels.LevelShow = Label("LevelText", canvas);
        levels.ServerConnection = server;

        var points = New("PointsSystem").AddComponent<PointsSystem>();
        points.LostPanel = lost;
        points.BadgeEffect = New("BadgeEffect", active: false);
        points.PlyaerTotalPoints_Text = Label("Coins", canvas);
        points.DistanceText = Label("Distance", canvas);
        points.HightScore_Text = Label("HighScore", canvas);
        points.badgeText = Label("Badges", canvas);
        points.ServerConnection = server;
        points.comboPoints_Go = Popups("ComboPopup", canvas);
        points.doublePoints_Go = Popups("DoublePopup", canvas);
    }

    /// <summary>
    /// Sets the tag, then parents with worldPositionStays false and sets the local position, so x,
    /// y and z are relative to the parent, or world coordinates for a root. Activation is set last,
    /// before the caller adds components.
    /// </summary>
    static GameObject New(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Only non-public instance fields are looked up, so a field that is public or misspelt makes
    /// GetField return null, and the build fails with a NullReferenceException.
    /// </summary>
    static void Wire(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    static ServerConnection Server()
    {
        // Each call makes a new ServerConnection object pointing at ServerUrl, so each scene that
        // calls it gets its own.
        var server = New("ServerConnection").AddComponent<ServerConnection>();
        server.serverUrl = ServerUrl;
        return server;
    }

    static BoxCollider Box(GameObject go, float width, float height)
    {
        var box = go.AddComponent<BoxCollider>();
        // Depth is always 1; width and height lie along the object's local x and y.
        box.size = new Vector3(width, height, 1);
        return box;
    }

    /// <summary>
    /// Triggers sit at y -500 under no parent. The hit and leave commands send their messages
    /// directly, so this position does not stop them from being used.
    /// </summary>
    static GameObject Trigger(string name)
    {
        var go = New(name, y: -500);
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = New(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The Image's screenRect is the button's area in screen pixels; for example, ShopButton's
    /// Rect(20, 20, 120, 60) gives x 20..140 and y 20..80.
    /// </summary>
    static GameObject Button(string name, GameObject parent, Rect rect)
    {
        var go = New(name, parent);
        go.AddComponent<Image>().screenRect = rect;
        return go;
    }

    /// <summary>
    /// Makes name1 to name3, all inactive. SetTrigger("Pop") on a popup's Animator calls
    /// finishAnimation on it one second later, provided the Animator is still enabled.
    /// </summary>
    static List<PopUpPoints> Popups(string name, GameObject parent) => Enumerable.Range(1, 3).Select(i =>
    {
        var popup = New(name + i, parent, active: false).AddComponent<PopUpPoints>();
        popup.TotalPoints_Text = popup.gameObject.AddComponent<Text>();
        popup.TextAnimator = popup.gameObject.AddComponent<Animator>();
        popup.TextAnimator.HostBindEvent("Pop", "finishAnimation", 1);
        popup.Trigger = "Pop";
        return popup;
    }).ToList();

    // Element 0 is never filled by LevelDesignScr, so it stays empty.
    static GameObject[] LapParents(string name, GameObject[] stages) =>
        new GameObject[] { null }.Concat(stages.Select((stage, i) => New(name + (i + 1), stage))).ToArray();

    static GameObject Prefab(GameObject go)
    {
        // Hands the object to EngineHost.MakePrefab and returns that same object, so the calls can
        // be chained.
        EngineHost.MakePrefab(go);
        return go;
    }

    static GameObject RingPrefab()
    {
        var ring = New("Ring", tag: "ring");
        ring.AddComponent<MeshRenderer>();
        var script = ring.AddComponent<Ring>();
        script.materials = new[] { new Material { name = "RingMaterial" }, new Material { name = "RingHitMaterial" } };
        script.LivingMesh = New("LivingMesh", ring).AddComponent<MeshRenderer>();
        script.DeathMesh = New("DeathMesh", ring);
        for (int i = 1; i <= 3; i++)
        {
            // Makes three pieces at local x 1, 2 and 3, each with its own Rigidbody.
            New("Piece" + i, script.DeathMesh, x: i).AddComponent<Rigidbody>();
        }
        script.Particles = New("Particles", ring);
        return Prefab(ring);
    }

    static GameObject TreePrefab()
    {
        var tree = New("Tree");
        New("Sprite", tree).AddComponent<SpriteRenderer>();
        return Prefab(tree);
    }
}

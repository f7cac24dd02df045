/*
 * Checks scene content and smaller behaviours: the ten laps LevelDesignScr spawns under the
 * stages, a single lap from LevelDesignScr2, ring animation events, camera shake, named sounds,
 * server events and several helper components. Most tests load the game scene through Game. The
 * LevelDesignScr2 test instead registers a scene named "lap" whose builder fills in the
 * component's fields and prefabs by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void LevelDesignSpawnsTenLapsUnderTheirStages()
    {
        Game();
        Do("wait 0.2");
        var design = LevelDesignScr.S;
        // Every tenth point from 20, and each later lap starts 20 points late.
        int[] perLap = { 35, 34, 34, 34, 34, 34, 34, 34, 34, 33 };
        for (int lap = 1; lap <= 10; lap++)
        {
            // Spawn parents are indexed from 1 and stages from 0, so lap 1 belongs under stage 0.
            Assert.Same(LevelSystem.S.LevelManagerIndex[lap - 1].transform, design.ringsParent[lap].transform.parent);
            Assert.All(Children(design.ringsParent[lap]), ring => Assert.Equal("ring", ring.tag));
            Assert.All(Children(design.BirdsParent[lap]), bird => Assert.Equal("Bird", bird.tag));
            // The rings, birds and trees of one lap together must match that lap's count.
            Assert.Equal(perLap[lap - 1], new[] { design.ringsParent, design.BirdsParent, design.TreesParent }.Sum(p => Children(p[lap]).Length));
        }

        // Trees are registered with the light reaction, so they take the time of day's colour.
        var light = EnviromentLightReaction.S;
        light.SetNight();
        // Index 0 is skipped because only laps 1 to 10 are checked.
        var trees = design.TreesParent.Skip(1).SelectMany(Children).ToArray();
        Assert.NotEmpty(trees);
        // Each tree's first child holds the sprite that takes the night colour.
        Assert.All(trees, tree => Assert.Equal(light.Night, Children(tree)[0].GetComponent<SpriteRenderer>().color));
        Assert.Equal(light.Night, light.SceneLight.color);
    }

    [Fact]
    public void LevelDesignScr2SpawnsOneLap()
    {
        LevelDesignScr2 design = null;
        EngineHost.RegisterScene(2, "lap", () =>
        {
            design = new GameObject("Design").AddComponent<LevelDesignScr2>();
            design.modulur = 15;
            design.refPoint = new GameObject("RefPoint").transform;
            design.refPoint.SetParent(design.transform);
            design.refPoint.localPosition = new Vector3(0, 0, -100);
            design.ObsticleArray = new[] { Prefab("Ring", "ring"), Prefab("Bird", "Bird") };
            design.TreePrefab = new[] { Prefab("Tree", "Untagged") };
            design.ringsParent = new GameObject("Rings");
            design.BirdsParent = new GameObject("Birds");
            design.TreesParent = new GameObject("Trees");
        });
        EngineHost.LoadScene("lap");
        EngineHost.Frame();

        // Range(20, 340) covers 20 to 359, whose multiples of 15 run from 30 to 345, so 22 objects
        // are expected in all.
        Assert.Equal(Enumerable.Range(20, 340).Count(i => i % 15 == 0), new[] { design.ringsParent, design.BirdsParent, design.TreesParent }.Sum(p => Children(p).Length));
        Assert.All(Children(design.ringsParent), ring => Assert.Equal("ring", ring.tag));
        Assert.All(Children(design.BirdsParent), bird => Assert.Equal("Bird", bird.tag));
        // Each tree is turned to a yaw inside 0.99 to 359.01 degrees.
        Assert.All(Children(design.TreesParent), tree => Assert.InRange(tree.transform.eulerAngles.y, 0.99f, 359.01f));
    }

    static GameObject Prefab(string name, string tag)
    {
        var prefab = new GameObject(name) { tag = tag };
        EngineHost.MakePrefab(prefab);
        return prefab;
    }

    [Fact]
    public void RingsHideTheirDeathMeshAndAnswerTheirAnimationEvents()
    {
        Game();
        StartRun();
        // Uses the first ring of lap 1; its animation events swap the renderer between materials 0
        // and 1 and turn the particles off and on.
        var ring = Children(LevelDesignScr.S.ringsParent[1])[0].GetComponent<Ring>();
        Assert.False(ring.DeathMesh.activeSelf);
        Assert.All(Children(ring.DeathMesh), piece => Assert.True(piece.GetComponent<Rigidbody>().isKinematic));
        var renderer = ring.GetComponent<Renderer>();
        Assert.Same(ring.materials[0], renderer.sharedMaterial);
        ring.gameObject.SendMessage("OnChangetColor");
        Assert.Same(ring.materials[1], renderer.sharedMaterial);
        ring.gameObject.SendMessage("OnResetColor");
        Assert.Same(ring.materials[0], renderer.sharedMaterial);
        ring.gameObject.SendMessage("OnExplosion");
        Assert.False(ring.Particles.activeSelf);
        ring.gameObject.SendMessage("OnReset");
        Assert.True(ring.Particles.activeSelf);
    }

    [Fact]
    public void TheCameraShakesThenReturns()
    {
        Game();
        var shake = Camera.main.GetComponent<CameraShake>();
        // Half a second of shake gives a small nonzero offset after 0.1 seconds and exactly zero
        // after 0.6.
        shake.shakeDuration = 0.5f;
        Do("wait 0.1");
        Assert.InRange(shake.transform.localPosition.magnitude, 1e-6f, 0.7f);
        Do("wait 0.5");
        Assert.Equal(0, shake.transform.localPosition.magnitude);
    }

    [Fact]
    public void SoundsPlayByName()
    {
        Game();
        AudioManager.PlaySound("badge");
        Assert.Contains("Sound: badge", Log);
    }

    [Fact]
    public void TheServerReceivesScoresAndWatchedAds()
    {
        StartServer("{}");
        Game();
        StartRun();
        Do("hit Plane DeadZone", "send LevelSystem KeepPlaying", "wait 0.1");
        // The score event carries the distance as a whole number, and the watched rewarded ad is
        // reported as a separate event.
        Assert.Contains("Server: event TrackScore {\"score\":" + (int)Points.Distance + "}", Log);
        Assert.Contains("Server: event TrackAd {\"network\":\"stand-in\",\"place\":\"REWARDEDVIDEO\"}", Log);
    }

    [Fact]
    public void SmallHelpersLogAnimateAndHide()
    {
        Game();
        Do("click 700 100", "wait 1.6");
        Assert.Contains("RollCollider", Log);
        Do("hit NextLevelCollider Plane");
        Assert.Contains("enter", Log);

        // Adding RollButton2 at runtime makes a touch log MovementCollider.
        new GameObject("Watcher").AddComponent<RollButton2>();
        Do("touch 0 began 400 300");
        Assert.Contains("MovementCollider", Log);

        var intro = new GameObject("Intro").AddComponent<openScene>();
        intro.stunt = new GameObject("Stunt");
        intro.proppeloerAnimator = intro.gameObject.AddComponent<Animator>();
        intro.proppeloerAnimator.enabled = false;
        // Starting the cutscene enables the propeller animator and raises the stunt by one frame's
        // deltaTime.
        intro.StartCoutScene();
        Assert.True(intro.proppeloerAnimator.enabled);
        Assert.Equal(Time.deltaTime, intro.stunt.transform.position.y, 5);

        var popup = Points.comboPoints_Go[1];
        Do("send PointsSystem updatePoints");
        Assert.True(popup.gameObject.activeSelf);
        // A popup lit by updatePoints hides itself within 1.1 seconds.
        Do("wait 1.1");
        Assert.False(popup.gameObject.activeSelf);
    }
}

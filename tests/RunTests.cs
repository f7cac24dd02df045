/*
 * Drives the game scene with clicks, waits, touches, swipes, collisions and messages, then asserts
 * on the level, player, points, ads and logged output. Each test begins with Game, which loads the
 * game scene at a level, and many call StartRun to close the main panel and open the stage. Waits
 * advance game time, so pairs such as 1.9 and 0.2 seconds bracket a timed change from just before
 * to just after. Assertions read the LevelSystem and PointsSystem singletons and PlayerBehaviour's
 * statics after the commands.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void AClickOnThePanelStartsARunAndAButtonKeepsIt()
    {
        Game();
        var levels = LevelSystem.S;
        // The click at 50,40 hits the shop button, so the main panel stays open and no run starts.
        Do("click 50 40", "wait 1");
        Assert.Contains("Hit: ShopButton", Log);
        Assert.True(levels.MainMenu.activeSelf);

        // After 0.6 seconds the panel is closed and the run controls show, but no stage is active
        // until a second later.
        Do("click 400 300", "wait 0.6");
        Assert.False(levels.MainMenu.activeSelf);
        Assert.True(levels.PauseButton.activeSelf && levels.rollButton.activeSelf && levels.rollGlowButton.activeSelf);
        Assert.True(levels.NextLevelCollider.activeSelf && Points.timer);
        Assert.DoesNotContain(levels.LevelManagerIndex, stage => stage.activeSelf);
        Do("wait 1");
        Assert.True(levels.LevelManagerIndex[0].activeSelf);
    }

    /// <summary>
    /// Parameters are the starting level, the stage index expected to open, the skybox exposure,
    /// the name of the light field holding the expected colour, and whether it rains; levels 5 and
    /// 8 both open stage 5, and level 10 opens stage 9.
    /// </summary>
    [Theory]
    [InlineData(1, 0, 2f, "Afternoon", false)]
    [InlineData(3, 3, 0.35f, "Night", false)]
    [InlineData(4, 4, 1.2f, "Morning", false)]
    [InlineData(5, 5, 2f, "Afternoon", true)]
    [InlineData(8, 5, 2f, "Afternoon", true)]
    [InlineData(10, 9, 0.35f, "Night", false)]
    public void EachLevelOpensItsStage(int level, int stage, float exposure, string timeOfDay, bool rain)
    {
        Game(level);
        StartRun();
        Do("wait 1");
        var levels = LevelSystem.S;
        var light = EnviromentLightReaction.S;
        // Exactly one of the ten stages is active, and it is the expected one.
        Assert.Equal(new[] { stage }, Enumerable.Range(0, 10).Where(i => levels.LevelManagerIndex[i].activeSelf));
        Assert.Equal(exposure, RenderSettings.skybox.GetFloat("_Exposure"), 4);
        // The colour field is read by reflection, so "Night" compares the light colour with the
        // Night field.
        Assert.Equal(typeof(EnviromentLightReaction).GetField(timeOfDay).GetValue(light), light.SceneLight.color);
        Assert.Equal(rain, levels.RainEffect.activeSelf);
        // Rain lowers PlayerController.smooth from 15 to 6.5.
        Assert.Equal(rain ? 6.5f : 15f, PlayerController.smooth);
    }

    [Fact]
    public void DistanceGrowsAndPassingALevelSavesIt()
    {
        Game();
        StartRun();
        float start = Points.Distance;
        Do("wait 1");
        // At the starting DistancePointsSpeed of 10, one second adds about 10, within 0.05.
        Assert.Equal(10, Points.Distance - start, 1);

        // At 799.9, the next tenth of a second adds about 1, which crosses 800 and saves level 2.
        Points.Distance = 799.9f;
        Do("wait 0.1");
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal("Level: 2", LevelSystem.S.LevelShow.text);

        // After a reload the scene resumes at level 2 with its distance at 800.
        Do("send MainMenu ResetScene", "wait 0.1");
        Assert.Equal(2, LevelSystem.S.Level);
        Assert.Equal(800, Points.Distance);
    }

    [Fact]
    public void CoinsPopupsAndBadges()
    {
        Game();
        // Two updatePoints calls light combo popups 1 and 2, leaving popup 0 off, and one
        // updateDoublePoints lights double popup 1.
        Points.ComboPoints = 5;
        Points.doublePoints = 7;
        Do("send PointsSystem updatePoints", "send PointsSystem updatePoints", "send PointsSystem updateDoublePoints");
        Assert.Equal(new[] { false, true, true }, Points.comboPoints_Go.Select(p => p.gameObject.activeSelf));
        Assert.Equal("+5", Points.comboPoints_Go[2].TotalPoints_Text.text);
        Assert.Equal("+7", Points.doublePoints_Go[1].TotalPoints_Text.text);
        Do("wait 0.1");
        Assert.Equal("6", Points.PlyaerTotalPoints_Text.text);
        Do("wait 1");
        // The total counts up to 5 + 5 + 7 = 17, and by then every popup has hidden again.
        Assert.Equal("17", Points.PlyaerTotalPoints_Text.text);
        Assert.DoesNotContain(Points.comboPoints_Go.Concat(Points.doublePoints_Go), p => p.gameObject.activeSelf);

        // A badge needs reachToBadge of 10: 9 does nothing, while 10 plays the sound, shows and
        // saves badge count 1, and then adds 10 points, from 17 to 27.
        Points.reachToBadge = 9;
        Do("send PointsSystem badgeCollector");
        Assert.False(Points.BadgeEffect.activeSelf);
        Points.reachToBadge = 10;
        Do("send PointsSystem badgeCollector");
        Assert.True(Points.BadgeEffect.activeSelf);
        Assert.Contains("Sound: badge", Log);
        Assert.Equal("1", Points.badgeText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("badge"));
        Do("wait 1.2");
        Assert.Equal("27", Points.PlyaerTotalPoints_Text.text);

        Do("hit ResetPoints Plane");
        Assert.Equal(0, Points.doublePoints);
    }

    [Fact]
    public void PlaneAndCameraOrbitTogether()
    {
        Game();
        var plane = Player.transform;
        var rig = Player.camFollow.transform;
        var cloud = GameObject.Find("Cloud").transform;
        // Yaws are taken before the wait so each object's turn can be measured against its own
        // start.
        float planeYaw = Yaw(plane.position), rigYaw = Yaw(rig.position), cloudYaw = Yaw(cloud.position);
        Do("wait 1");
        // In one second the plane and the camera rig each turn 6 degrees about the vertical axis,
        // while the cloud turns 6 the other way.
        Assert.Equal(6, Turn(planeYaw, plane.position), 2);
        Assert.Equal(6, Turn(rigYaw, rig.position), 2);
        Assert.Equal(-6, Turn(cloudYaw, cloud.position), 2);
        var camera = Camera.main.transform;
        // The camera looks straight at the plane when its forward vector matches the unit
        // direction to the plane.
        var look = (plane.position - camera.position).normalized - camera.rotation * Vector3.forward;
        Assert.True(look.magnitude < 1e-3f);
    }

    /// <summary>
    /// Measures the heading in degrees of the horizontal position, with 0 on the z axis.
    /// </summary>
    static float Yaw(Vector3 p) => (float)(Math.Atan2(p.x, p.z) * 180 / Math.PI);
    /// <summary>
    /// Wraps the difference into -180 to 180: from 170 to -170 gives (-170 - 170 + 540) % 360 - 180
    /// = 20.
    /// </summary>
    static float Turn(float from, Vector3 p) => (Yaw(p) - from + 540) % 360 - 180;

    [Fact]
    public void TouchDragsWithinTheLimitsAndHoldingRollRolls()
    {
        Game();
        var plane = Player.transform;
        // A 100-pixel drag upward lifts the plane somewhere between 1 and 10.
        Do("touch 0 began 400 300", "touch 0 moved 400 400");
        Assert.InRange(plane.position.y, 1, 10);
        Do("touch 0 ended 400 400", "touch 0 began 400 0");
        // Repeated full-screen drags pin the plane at its limits, 51 at the top and -79 at the
        // bottom.
        for (int i = 0; i < 60; i++) Do("touch 0 moved 400 600");
        Assert.Equal(51, plane.position.y, 1);
        Do("touch 0 ended 400 600", "touch 0 began 400 600");
        for (int i = 0; i < 60; i++) Do("touch 0 moved 400 0");
        Assert.Equal(-79, plane.position.y, 1);

        // A second finger held at 700,100 rolls the plane and raises the engine pitch to about
        // 1.3; releasing it stops both.
        Do("touch 1 began 700 100", "wait 0.5");
        Assert.Equal("RollPlayer", Player.tag);
        Assert.Equal(1.3f, PlayerBehaviour.audiosrc.pitch, 1);
        Do("touch 1 ended 700 100", "wait 0.5");
        Assert.Equal("Player", Player.tag);
        Assert.True(PlayerBehaviour.audiosrc.pitch <= 1);
    }

    /// <summary>
    /// Swipes are start x, start y, end x, end y. Only the rightward 400-pixel swipes with vertical
    /// change of 0 or 200 roll; 300 up or down, leftward and zero-length swipes do not.
    /// </summary>
    [Theory]
    [InlineData("200 300 600 300", true)]
    [InlineData("200 300 600 500", true)]
    [InlineData("200 300 600 600", false)]
    [InlineData("200 300 600 0", false)]
    [InlineData("600 300 200 300", false)]
    [InlineData("400 300 400 300", false)]
    public void OnlyASwipeToTheRightRolls(string swipe, bool rolls)
    {
        Game();
        Do("swipe " + swipe);
        Assert.Equal(rolls ? "RollPlayer" : "Player", Player.tag);
        // A roll raises player and camera speed from 6 to 9 and distance speed from 10 to 20.
        Assert.Equal(rolls ? 9 : 6, Player.movementSpeed);
        Assert.Equal(rolls ? 9 : 6, CameraFollow.movementSpeed);
        Assert.Equal(rolls ? 20 : 10, Points.DistancePointsSpeed);
        Assert.Equal(rolls, Player.SpeedEffect.activeSelf);
        Assert.Equal(rolls, Log.Contains("Sound: roll"));

        // The roll ends by itself; a second swipe leaves no speed behind.
        Do("swipe " + swipe, "wait 1.1");
        Assert.Equal("Player", Player.tag);
        Assert.Equal(6, Player.movementSpeed);
        Assert.Equal(10, Points.DistancePointsSpeed);
    }

    [Fact]
    public void ACrashBreaksThePlaneSavesAndShowsTheLostPanel()
    {
        Game();
        StartRun();
        Do("hit Plane DeadZone");
        Assert.True(Player.ExplosionDead.activeSelf);
        Assert.Contains("Sound: loss", Log);
        // The crash spawns a wing and a tail under BrokenParts, and these are gone 2.1 seconds
        // later.
        Assert.Equal(new[] { "Wing(Clone)", "Tail(Clone)" }, Children(Player.BrokenParts).Select(p => p.name));
        Assert.Equal(0, CameraFollow.movementSpeed);
        Assert.True(LevelSystem.S.LostPanel.activeSelf);
        // The high score saved and the score reported both come from the distance at the crash.
        Assert.Equal(Points.Distance, PlayerPrefs.GetFloat("HighScore"));
        Assert.True(PlayerPrefs.HasKey("Player_totalPoints"));
        Assert.Contains("Score " + (int)Points.Distance + " reported: True", Log);
        Do("wait 2.1");
        Assert.Empty(Children(Player.BrokenParts));
    }

    /// <summary>
    /// Each setup leaves the plane unable to crash: a shield, the immunity after a respawn, or a
    /// crash already taken.
    /// </summary>
    [Theory]
    [InlineData("send Plane ShieldOn")]
    [InlineData("hit Plane DeadZone|send LevelSystem KeepPlaying|wait 0.2")]
    [InlineData("hit Plane DeadZone")]
    public void NoCrashWhileShieldedImmuneOrDead(string before)
    {
        Game();
        // Several commands in one case are joined with '|'.
        Do(before.Split('|'));
        // A second crash would log another loss sound, so an unchanged count shows no crash.
        int losses = Count("Sound: loss");
        Do("hit Plane DeadZone");
        Assert.Equal(losses, Count("Sound: loss"));
    }

    [Fact]
    public void TheLostPanelCountsDownAndAWatchedAdRespawns()
    {
        Game();
        StartRun();
        Do("hit Plane DeadZone", "wait 0.1");
        var lost = LevelSystem.S.LostPanel.GetComponent<LostPanel>();
        // The constructor's ready ad shows every ad part, and the high score appears with no
        // decimals.
        Assert.Equal(Points.HighScore.ToString("F0"), lost.HighScore_Text.text);
        Assert.All(lost.AdHideParts, part => Assert.True(part.activeSelf));
        // The continue option is still shown 9.8 seconds after the crash and gone by 10.2.
        Do("wait 9.7");
        Assert.True(lost.countinue.activeSelf);
        Do("wait 0.4");
        Assert.False(lost.countinue.activeSelf);

        // With a finished rewarded ad, KeepPlaying hides the panel and respawns the plane at speed
        // 6 behind an immune shield that is gone within 3 seconds.
        Do("send LevelSystem KeepPlaying", "wait 0.2");
        Assert.False(lost.gameObject.activeSelf);
        Assert.True(Player.ImmuneShield.activeSelf && Points.timer);
        Assert.Equal(6, Player.movementSpeed);
        Do("wait 3");
        Assert.False(Player.ImmuneShield.activeSelf);
    }

    [Fact]
    public void ARollHeldThroughACrashLeavesTheRespawnSpeed()
    {
        Game();
        StartRun();
        // The roll button is released only after the respawn, so both speeds must end at 6 rather
        // than at roll speed.
        Do("touch 1 began 700 100", "hit Plane DeadZone", "send LevelSystem KeepPlaying", "wait 0.2", "touch 1 ended 700 100");
        Assert.Equal(6, Player.movementSpeed);
        Assert.Equal(6, CameraFollow.movementSpeed);
    }

    [Theory]
    [InlineData(true, AdResult.SKIPPED)]
    [InlineData(false, AdResult.FINISHED)]
    public void ContinueWithoutAWatchedAd(bool ready, AdResult answer)
    {
        AdsManager.TestSetup(ready, answer);
        Game();
        Do("hit Plane DeadZone", "wait 0.1");
        var levels = LevelSystem.S;
        var lost = levels.LostPanel.GetComponent<LostPanel>();
        Assert.All(lost.AdHideParts, part => Assert.Equal(ready, part.activeSelf));
        Do("send LevelSystem KeepPlaying", "wait 0.2");
        // A changed LevelSystem instance means the scene reloaded: a ready but skipped ad reloads,
        // while an unavailable ad leaves the lost panel open.
        Assert.Equal(ready, levels != LevelSystem.S);
        Assert.True(ready || lost.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void RetryShowsAnInterstitialAfterEnoughLosses(int lostBefore, bool ad)
    {
        // With the default showAdAfterFails of 3, which LoadingTests expects, a third loss shows
        // the interstitial and resets the counter; a second loss only raises it to 2.
        GameInfo.TimesLost = lostBefore;
        Game(3);
        Do("hit Plane DeadZone");
        var levels = LevelSystem.S;
        Do("send LevelSystem ResetGame", "wait 0.2");
        Assert.Equal(ad, Log.Contains("Ad INTERSTITIAL: FINISHED"));
        Assert.Equal(ad ? 0 : lostBefore + 1, GameInfo.TimesLost);
        Assert.NotSame(levels, LevelSystem.S);
        // Retry reloads the scene but keeps level 3.
        Assert.Equal(3, LevelSystem.S.Level);
    }

    [Fact]
    public void PauseStopsTimeAndResumeUndoesIt()
    {
        Game();
        StartRun();
        var panel = GameObject.Find("PauseMenu").GetComponent<PauseMenu>().PausePanel;
        // Pausing sets timeScale to 0, so a one-second wait leaves the distance unchanged.
        Do("send PauseMenu Paused");
        Assert.True(Time.timeScale == 0 && panel.activeSelf && !PlayerBehaviour.audiosrc.isPlaying);
        float distance = Points.Distance;
        Do("wait 1");
        Assert.Equal(distance, Points.Distance);
        Do("send PauseMenu Resume");
        Assert.True(Time.timeScale == 1 && !panel.activeSelf && PlayerBehaviour.audiosrc.isPlaying);

        var levels = LevelSystem.S;
        // Going home from the pause menu restores timeScale to 1 and reloads the scene.
        Do("send PauseMenu Paused", "send PauseMenu Home", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
        Assert.NotSame(levels, LevelSystem.S);
    }

    [Fact]
    public void TheShieldDropsAfterADeadZoneAndTheSlowWearsOff()
    {
        Game();
        Do("send Plane ShieldOn");
        Assert.True(Player.myCollider.isTrigger && Player.ShieldSkill.activeSelf);
        // The shield withstands a DeadZone for at least 0.25 seconds, and by 0.35 seconds it is
        // off and the collider is solid again.
        Do("hit Shield DeadZone", "wait 0.25");
        Assert.True(Player.ShieldSkill.activeSelf);
        Do("wait 0.1");
        Assert.False(Player.myCollider.isTrigger || Player.ShieldSkill.activeSelf);

        // TimeSlow drops both speeds to 4 for about five seconds.
        Do("send Plane TimeSlow");
        Assert.Equal(4, Player.movementSpeed);
        Assert.Equal(4, CameraFollow.movementSpeed);
        Do("wait 5.1");
        Assert.Equal(6, Player.movementSpeed);
        Assert.Equal(6, CameraFollow.movementSpeed);
        Assert.False(Player.TimeSlowEffect.activeSelf);
    }

    [Fact]
    public void TheRollTutorialGlowsUntilTheRollIsDone()
    {
        Game();
        var glow = LevelSystem.S.rollGlowButton;
        Do("hit RollTutorial Plane");
        Assert.True(glow.activeSelf);
        Do("leave RollTutorial Plane");
        Assert.False(glow.activeSelf);
        // After GlowRollOff, entering the tutorial area no longer lights the glow.
        Do("send LevelSystem GlowRollOff", "hit RollTutorial Plane");
        Assert.False(glow.activeSelf);
    }

    [Fact]
    public void TheLeaderboardShowsReportedScores()
    {
        Game();
        StartRun();
        Do("hit Plane DeadZone", "send ServicesManager ShowLeaderboard");
        Assert.Contains("Signed in: True", Log);
        // The leaderboard line comes from Social.ShowLeaderboardUI, which lists each board's
        // scores highest first; here the distance board holds one score.
        Assert.Contains("Leaderboard distance: " + (int)Points.Distance, Log);
    }

    [Fact]
    public void TheShopSaysComingSoonForTwoSeconds()
    {
        Game();
        var notice = GameObject.Find("Shop").GetComponent<Shop>().ComingSoon;
        // The notice is still shown at 1.9 seconds and gone by 2.1.
        Do("send Shop Clicked", "wait 1.9");
        Assert.True(notice.activeSelf);
        Do("wait 0.2");
        Assert.False(notice.activeSelf);
    }

    [Fact]
    public void ScenesReloadAndEscapeQuits()
    {
        Game();
        var first = LevelSystem.S;
        Do("send MainMenu ResetScene", "wait 0.1");
        var second = LevelSystem.S;
        Do("send LevelSystem ResetScene", "wait 0.1");
        // Both reset messages reload the scene, so the three instances are all different.
        Assert.Equal(3, new[] { first, second, LevelSystem.S }.Distinct().Count());
        Do("key Escape");
        Assert.True(EngineHost.QuitRequested);
    }
}

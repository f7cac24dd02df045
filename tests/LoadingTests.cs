using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : GameTest
{
    [Theory]
    // Nothing saved, the server newer: its settings are taken and saved.
    [InlineData(null, 2L, 2L, 2, "Updated settings to 2")]
    // Saved at minSettingsVer and the server the same: the saved ones stay.
    [InlineData(1L, 1L, 1L, 5, "Aleady have latest settings - 1")]
    // The server older than the saved ones but not below the minimum: it wins.
    [InlineData(3L, 2L, 2L, 2, "Updated settings to 2")]
    // The server below the minimum: ignored.
    [InlineData(1L, 0L, 1L, 5, "Ignoring old received settings: 0 - below min 1")]
    // Saved below the minimum and no server: the defaults.
    [InlineData(0L, null, 0L, 3, "Ignoring old loaded settings: 0 - below min 1")]
    public void LoadsSettingsThenOpensTheGame(long? saved, long? server, long version, int fails, string logged)
    {
        if (saved != null)
        {
            PlayerPrefs.SetString("serverSettings", "{\"showAdAfterFails\":5}");
            PlayerPrefs.SetString("serverSettingsVersion", saved.ToString());
        }
        if (server != null) StartServer("{\"settingsVersion\":" + server + ",\"settings\":{\"showAdAfterFails\":2}}");
        AdsManager.TestSetup(false, AdResult.FINISHED);

        EngineHost.LoadScene("loading");
        var bar = GameObject.Find("Bar").GetComponent<Image>();
        var fills = Enumerable.Range(0, 60).TakeWhile(_ => EngineHost.SceneName == "loading").Select(_ =>
        {
            EngineHost.Frame();
            return bar.fillAmount;
        }).ToList();

        Assert.Equal("game", EngineHost.SceneName);
        Assert.Equal(0.1f, fills[0]);
        Assert.Equal(fills.OrderBy(f => f), fills);
        Assert.Contains(logged, Log);
        Assert.Equal(version, GameInfo.SettingsVersion);
        Assert.Equal(fails, GameInfo.Settings.showAdAfterFails);
        Assert.Equal(version.ToString(), PlayerPrefs.GetString("serverSettingsVersion", "0"));
        Assert.True(AdsManager.IsAvailable(AdType.REWARDED));
        Assert.Equal(server == null, Log.Contains("Can't connect to server"));
    }

    [Fact]
    public void WithoutAnAnswerTheGameOpensAfterFiveSeconds()
    {
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        Scenes.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port;
        EngineHost.LoadScene("loading");
        EngineHost.Run(4.9f);
        Assert.Equal("loading", EngineHost.SceneName);
        EngineHost.Run(0.3f);
        Assert.Equal("game", EngineHost.SceneName);
        silent.Stop();
    }
}

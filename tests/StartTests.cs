using System;
using System.IO;
using System.Linq;
using com.torvinex.wolf.config;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// The game started as the host starts it (the Main scene, with the switches the host's command
/// line puts in PlayerPrefs) and driven through the engine's frame loop, each test on a fresh
/// engine and data folder.
/// </summary>
[Collection("Engine")]
public class StartTests : IDisposable
{
    public StartTests()
    {
        EngineLoop.Reset();
        EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
    }

    public void Dispose()
    {
        // The session stops (as on quit), so a lost connection reaches no later test.
        if (Session.Exists)
        {
            Session.Instance.Stop();
        }
        EngineLoop.Reset();
    }

    static void StartHost(params string[] prefs)
    {
        foreach (var pref in prefs)
        {
            PlayerPrefs.SetString(pref.Split('=')[0], pref.Split('=')[1]);
        }
        Scenes.Start("Main");
    }

    /// <summary>The player's home base is on screen: its world in the world view, under the home
    /// HUD.</summary>
    static bool AtHome()
    {
        return Session.HasProfile && WorldView.Current != null && WorldView.Current.World != null
            && WorldView.Current.World == Session.Instance.Profile.World
            && WorldView.Current.HudUi is CanvasHud && ((CanvasHud)WorldView.Current.HudUi).PlayerHud != null;
    }

    static T CurrentDialog<T>() where T : class
    {
        return RootUI.Exists ? RootUI.Instance.GetCurrentDialog() as T : null;
    }

    [Fact]
    public void TheMockedStartReachesTheHomeWorldWithTheProfileLoadedAndTheHudShown()
    {
        StartHost("OfflineMode=1");

        Assert.True(EngineLoop.RunUntil(AtHome, 60f), "the home world was not reached");
        UserProfile profile = Session.Instance.Profile;
        Assert.True(profile.IsMocked);
        Assert.NotEmpty(profile.Layout.entities);
        var hud = (CanvasHud)WorldView.Current.HudUi;
        Assert.True(hud.gameObject.activeInHierarchy && hud.PlayerHud.gameObject.activeInHierarchy);
        Assert.Equal(1f, hud.VisiblityAnimation);
    }

    [Fact]
    public void TheOnlineStartLogsInAgainstTheServerAndSyncs()
    {
        using (var server = new GameServer())
        {
            server.Start(0);
            AppConfig.Selected().networkConfig.port = server.Port;
            StartHost();

            Assert.True(EngineLoop.RunUntil(AtHome, 60f), "the home world was not reached");
            Assert.False(Session.Instance.Profile.IsMocked);
            Assert.Contains(server.Handled(), request => request.sync != null);
            Assert.False(string.IsNullOrEmpty(Session.Instance.Profile.Clide));
            Assert.True(Session.Instance.Network.IsOnline());

            // The app in the background closes the connection; back in front, it opens it again.
            EngineLoop.Pause(true);
            Assert.False(Session.Instance.Network.ConnectionInfo().connected);
            EngineLoop.Pause(false);
            Assert.True(EngineLoop.RunUntil(() => Session.Instance.Network.ConnectionInfo().connected, 10f), "not connected again after the pause");
        }
    }

    [Fact]
    public void TheDeveloperLoginOpensItsDialog()
    {
        StartHost("DeveloperLogin=1");

        Assert.True(EngineLoop.RunUntil(() => CurrentDialog<DevLoginDialog>() != null, 20f), "no developer login dialog");
        Assert.False(Session.HasProfile);
    }

    [Fact]
    public void AnUnsupportedDeviceIsToldSoAndNotLoggedIn()
    {
        // This machine's model is listed as unsupported, ahead of the baked config's own profiles
        // (the ones WolfDevice.PreloadInit reads).
        DeviceProfileTemplate[] profiles = Config.SharedBaked.deviceProfiles;
        Config.SharedBaked.deviceProfiles = new[] { new DeviceProfileTemplate { id = "unsupported", models = WolfDevice.Model, priority = 100, unsupported = true } }
            .Concat(profiles).ToArray();
        try
        {
            StartHost();

            Assert.True(EngineLoop.RunUntil(() => CurrentDialog<BasicDialog>() != null, 20f), "no unsupported-device dialog");
            Assert.Contains("does not support your device", CurrentDialog<BasicDialog>().Data.Body);
            EngineLoop.RunFrames(10);
            Assert.False(Session.HasProfile);
        }
        finally
        {
            Config.SharedBaked.deviceProfiles = profiles;
        }
    }
}

/*
 * Starts the game at its home base and sends GetPlayerCommand through the session's WolfNetwork in
 * three settings: online against an in-process GameServer, offline with OfflineMode "1" where
 * commands apply locally, and online with the server made to fail. The failures are a required
 * reload, a sign-in elsewhere and forgotten sessions. The constructor gives each test a reset
 * engine and a fresh temporary data root, and Dispose resets the engine again. The server's port
 * is written into the selected app config before the scene starts.
 */
using System;
using System.IO;
using System.Linq;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using GameServerStandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Commands sent through the session's WolfNetwork as the game sends them: online to the server
/// stand-in, offline in mocked comms, and the server's errors on WolfNetwork's error path.
/// </summary>
[Collection("Engine")]
public class NetworkTests : IDisposable
{
    public NetworkTests()
    {
        EngineLoop.Reset();
        // A unique temp folder per test keeps saved profiles and data of earlier tests from
        // leaking in.
        EngineLoop.DataRoot = Path.Combine(Path.GetTempPath(), "network-tests-" + Guid.NewGuid().ToString("N"));
    }

    public void Dispose()
    {
        EngineLoop.Reset();
    }

    static void StartAtHome(string offlineMode)
    {
        PlayerPrefs.SetString("OfflineMode", offlineMode);
        Scenes.Start("Main");
        // Home counts as reached only when a profile exists, the current world view shows that
        // profile's world, and no scene travel or transition is under way; after 60 s the
        // assertion fails.
        Assert.True(EngineLoop.RunUntil(() => Session.HasProfile && WorldView.Current != null && WorldView.Current.World == Session.Instance.Profile.World
            && !Session.Instance.Scenes.TravellingOrTransitioning, 60f), "the home base was not reached");
    }

    [Fact]
    public void ACommandReachesTheServerAndItsResponseComesBack()
    {
        using (var server = new GameServer())
        {
            // Port 0 makes the server listen on a free port, which server.Port reads back.
            server.Start(0);
            AppConfig.Selected().networkConfig.port = server.Port;
            StartAtHome("0");
            string clide = Session.Instance.Profile.Clide;

            WolfServiceResp got = null;
            // Execute takes a callback that runs when the response arrives; got stays null until
            // then.
            new GetPlayerCommand { clide = clide }.Execute(resp => got = resp);

            Assert.True(EngineLoop.RunUntil(() => got != null, 15f), "no response came back to the command");
            // The server must have handled a VisitPlayer request for this player whose id equals
            // the response's, tying the reply to this very command.
            Assert.Contains(server.Handled(), r => r.type == ReqRepType.VisitPlayer && r.visitPlayer.clide == clide && r.id == got.id);
            Assert.Equal(RespStatus.OK, got.status);
            Assert.Equal(clide, got.visitPlayer.player.profile.clide);
            Assert.True(Session.Instance.Network.IsOnline());
        }
    }

    [Fact]
    public void InMockedCommsACommandAppliesItsLocalEffectWithoutANetwork()
    {
        StartAtHome("1");
        UserProfile profile = Session.Instance.Profile;
        var reward = new CurrencyReward { resource = new Resource { type = ResourceType.Premium, amount = 25 } };
        // Clearing first makes the reward the only item, so the inventory must end empty once it
        // is consumed.
        profile.Inventory.clear();
        profile.Inventory.add(reward);
        int premium = profile.Resources.Get(ResourceType.Premium);

        // No frames run between enqueueing and the checks, so in mocked comms the premium gain of
        // 25 and the removal from the inventory take effect at once.
        ConsumeInventoryCommand.CreateAndEnqueue(profile, reward);

        Assert.Equal(premium + 25, profile.Resources.Get(ResourceType.Premium));
        Assert.Empty(profile.Inventory.Items);
        // The network reports Shutdown in mocked comms, so the effect came about with nothing
        // sent.
        Assert.Equal(WolfNetwork.WolfNetworkStatus.Shutdown, Session.Instance.Network.Status);
    }

    [Theory]
    [InlineData("reload", "We have improved the game please reload.")]
    [InlineData("another-device", "You have logged in on another device. Please reload.")]
    [InlineData("unknown-ticket", "You have logged in on another device. Please reload.")]
    public void AServerErrorShutsTheNetworkDownAndRestartsIntoItsMessage(string error, string message)
    {
        using (var server = new GameServer())
        {
            server.Start(0);
            AppConfig.Selected().networkConfig.port = server.Port;
            StartAtHome("0");
            WolfNetwork network = Session.Instance.Network;
            // Each case sets up exactly one failure; unknown-ticket expects the same message as
            // another-device.
            if (error == "reload") server.ReloadRequired = true;
            // Signs in elsewhere with this client's Cinta, so the server sees the session as taken
            // over.
            if (error == "another-device") server.SignInElsewhere(network.AuthSettings.Cinta);
            if (error == "unknown-ticket") server.ForgetSessions();

            bool answered = false;
            new GetPlayerCommand { clide = Session.Instance.Profile.Clide }.Execute(resp => answered = true);

            // The error first shuts the network down; the game then restarts into a BasicDialog
            // carrying the message, the command's callback never runs, and no profile is left.
            Assert.True(EngineLoop.RunUntil(() => network.Status == WolfNetwork.WolfNetworkStatus.Shutdown, 15f), "the network was not shut down");
            Assert.True(EngineLoop.RunUntil(() => RootUI.Exists && RootUI.Instance.GetCurrentDialog() is BasicDialog, 20f), "no error dialog after the restart");
            Assert.Contains(message, ((BasicDialog)RootUI.Instance.GetCurrentDialog()).Data.Body);
            Assert.False(answered);
            Assert.False(Session.HasProfile);
        }
    }
}

/*
 * Shows one elite-mode leaderboard at a time, with a loading message while the visible one has no
 * data yet. Awake hides every configured loader, and Start selects the honor board. The public
 * Show methods switch boards through SetLeaderboard, which keeps currentLeaderboard pointing at
 * the active loader. Update polls that loader each frame to show or hide the loading message.
 */
using System.Collections.Generic;
using UnityEngine;

public class EliteModeLeaderboardPanel : MonoBehaviour
{
    [SerializeField]
    private List<PlayerLeaderboardLoader> leaderboards;

    [SerializeField]
    private GameObject loadingMsg;

    /// <summary>
    /// Cached reference to the current visible leaderboard.
    /// <see cref="SetLeaderboard(com.torvinex.wolf.config.LeaderboardType)"/>
    /// </summary>
    private PlayerLeaderboardLoader currentLeaderboard;

    private void Awake()
    {
        // Every loader is hidden before Start, so only the one that SetLeaderboard picks becomes
        // active.
        foreach (PlayerLeaderboardLoader loader in leaderboards) {
            loader.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        ShowHonorLeaderboard();
    }

    public void ShowHonorLeaderboard()
    {
        SetLeaderboard(com.torvinex.wolf.config.LeaderboardType.EliteLeaderboard);
    }

    public void ShowStreakLeaderboard()
    {
        SetLeaderboard(com.torvinex.wolf.config.LeaderboardType.EliteLeaderboardByStreak);
    }

    public void ShowAllTimeHonorLeaderboard()
    {
        SetLeaderboard(com.torvinex.wolf.config.LeaderboardType.EliteLeaderboardAllTime);
    }

    public void ShowAllTimeStreakLeaderboard()
    {
        SetLeaderboard(com.torvinex.wolf.config.LeaderboardType.EliteLeaderboardByStreakAllTime);
    }

    private void Update()
    {
        // The message shows while no board is selected, while the board's list is still null, or
        // before its first load has finished.
        GameObjectUtils.SetActiveIfExists(loadingMsg, currentLeaderboard == null || currentLeaderboard.list == null || !currentLeaderboard.HasFirstLoad());
    }

    private void SetLeaderboard(com.torvinex.wolf.config.LeaderboardType type)
    {
        // Selecting the type that is already visible does nothing, so the loader is not switched
        // off and back on.
        if (currentLeaderboard && currentLeaderboard.Type == type) {
            return;
        }

        if (currentLeaderboard) {
            currentLeaderboard.gameObject.SetActive(false);
        }

        // If no loader matches, the previous board stays hidden while currentLeaderboard still
        // refers to it.
        foreach (PlayerLeaderboardLoader loader in leaderboards) {
            if (loader.Type == type) {
                currentLeaderboard = loader;
                loader.gameObject.SetActive(true);
                break;
            }
        }
    }
}

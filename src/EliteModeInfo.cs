/*
 * Shows one of three panels for the player's elite-mode standing: enlisted, eligible to join, or
 * not yet eligible. UpdateVisuals runs once from Start. It hides all three nodes first and then
 * turns on the one that matches the current state. Exactly one node is shown when a session with a
 * profile exists, and none otherwise.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EliteModeInfo : MonoBehaviour
{
    [SerializeField]
    [Header("Player is enlisted")]
    private GameObject enlistedNode;
    [SerializeField]
    private UILabel timeSinceStartLabel;
    [SerializeField]
    private UILabel longestServiceLabel;

    [SerializeField]
    [Header("Player is eligible")]
    private GameObject eligibleNode;

    [SerializeField]
    [Header("Player is not eligible yet")]
    private GameObject notEligibleNode;
    [SerializeField]
    private UILabel remainingHonorLabel;

    private void Start()
    {
        this.UpdateVisuals();
    }

    private void UpdateVisuals()
    {
        GameObjectUtils.SetActiveIfExists(this.enlistedNode, false);
        GameObjectUtils.SetActiveIfExists(this.eligibleNode, false);
        GameObjectUtils.SetActiveIfExists(this.notEligibleNode, false);

        if (Session.Exists && Session.HasProfile)
        {
            var userProfile = Session.Instance.Profile;
            var eliteStage = Session.Instance.Profile.Contests.EliteMode;

            // Any waiting, active or post-round state counts as enlisted and takes priority over
            // the honour check.
            if (eliteStage.IsWaitingActiveOrPost())
            {
                this.SetEnlistedVisuals(userProfile, eliteStage);
            }
            else
            {
                int requiredHonor = eliteStage.GetRequiredHonor();
                // Holding exactly the required honour counts as eligible.
                bool eligible = requiredHonor <= userProfile.Resources.Get(ResourceType.Honour);

                if (eligible)
                {
                    this.SetEligibleVisuals(userProfile, eliteStage);
                }
                else
                {
                    this.SetNotEligibleVisuals(userProfile, eliteStage);
                }
            }
        }
    }

    private void SetEnlistedVisuals(UserProfile profile, EliteModeStage eliteStage)
    {
        GameObjectUtils.SetActiveIfExists(this.enlistedNode, true);

        this.TrySetLabel(this.timeSinceStartLabel, Lang.Tran("elite-mode-day", "Days", eliteStage.CurrentRound.ToString(), "Day [Days]"));
        this.TrySetLabel(this.longestServiceLabel, Lang.Tran("elite-mode-longest-service", "Days", eliteStage.BestStreak.ToString(), "Longest Service: [Days] Days"));
    }

    private void SetEligibleVisuals(UserProfile profile, EliteModeStage eliteStage)
    {
        GameObjectUtils.SetActiveIfExists(this.eligibleNode, true);
    }

    private void SetNotEligibleVisuals(UserProfile profile, EliteModeStage eliteStage)
    {
        GameObjectUtils.SetActiveIfExists(this.notEligibleNode, true);
        // The honour still missing: with 5000 required and 3200 held, the label asks for 1800.
        int slotsRemaining = eliteStage.GetRequiredHonor() - profile.Resources.Get(ResourceType.Honour);
        this.TrySetLabel(this.remainingHonorLabel, Lang.Tran("elite-mode-insufficient-honour", "Honour", slotsRemaining.ToString(), "You need [Honour] honour"));
    }

    /// <summary>
    /// Leaves the label's existing text untouched when the label is unassigned or the translation
    /// comes back null or empty.
    /// </summary>
    private void TrySetLabel(UILabel label, string text)
    {
        if (label != null && !string.IsNullOrEmpty(text))
        {
            label.text = text;
        }
    }
}

/*
 * Sums up the rewards of one leaderboard section on a single inline icon line. PopulateReward
 * takes the first currency reward, the first alliance role reward and the first alliance league
 * reward from the list. It turns the non-currency ones into translated phrases and picks a layout
 * based on which parts exist.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using comms;

public class LeaderboardSectionCell : MonoBehaviour
{
    [SerializeField]
    private InlineIconSymbol inlineIcon;

    public void PopulateReward(List<BaseReward> rewards)
    {
        if (inlineIcon)
        {
            var currencyReward = rewards.Find(r => r is CurrencyReward) as CurrencyReward;

            // assemble the join kingdom / role string
            List<string> rewardExtrasStringArray = new List<string>();

            var joinKingdomReward = rewards.Find(r => r is AllianceRoleReward) as AllianceRoleReward;

            if (joinKingdomReward != null)
            {
                var avatar = Session.Instance.Profile;
                bool female = avatar.IsFemale;

                // Prefers a role-specific translation, adding a -female suffix for female
                // profiles. When that key is missing, the generic join-kingdom text is used with
                // the localised role name.
                string transKey = "reward-joinkingdom-" + joinKingdomReward.role.id + (!female ? "" : "-female");
                if (Lang.HasTran(transKey))
                {
                    rewardExtrasStringArray.Add(Lang.Tran(transKey));
                }
                else
                {
                    rewardExtrasStringArray.Add(Lang.Tran("reward-joinkingdom", new Dictionary<string, string> { { "role", AllianceUtils.GetLocalisedRoleSingular(joinKingdomReward.role, female)} }, "Join a kingdom"));
                }
            }

            var leagueReward = rewards.Find(r => r is AllianceLeagueLevelReward) as AllianceLeagueLevelReward;

            // A league level of 0 or less adds no promotion phrase.
            if (leagueReward != null && leagueReward.level > 0)
            {
                rewardExtrasStringArray.Add(Lang.Tran("kl-leaguepromote", "league", ContestUtils.GetAllianceLeagueName(leagueReward.level), "Promote to [league]"));
            }

            var joinedString = string.Empty;

            if (rewardExtrasStringArray.Count > 0)
            {
                // Several extras are joined with commas, so a role phrase and a promotion phrase
                // become one comma-separated text.
                joinedString = string.Join(", ", rewardExtrasStringArray.ToArray());
            }

            // Turns the icon and its sprite back on first, because an earlier call may have hidden
            // them.
            inlineIcon.gameObject.SetActive(true);

            GameObjectUtils.SetActiveIfExists(inlineIcon.InternalIconSprite, true);

            // When both parts exist, the extras go on the left followed by an ampersand, and the
            // currency sprite and comma-formatted amount go on the right.
            if (currencyReward != null && !string.IsNullOrEmpty(joinedString))
            {
                inlineIcon.SetLeftText(joinedString + " & ");
                ResourceAmountSymbol.SetSprite(inlineIcon.InternalIconSprite, currencyReward.resource.type);
                inlineIcon.SetRightText(StringUtils.AddCommasToNumber(currencyReward.resource.amount));
            }
            else if (currencyReward != null)
            {
                inlineIcon.SetLeftText(string.Empty);
                ResourceAmountSymbol.SetSprite(inlineIcon.InternalIconSprite, currencyReward.resource.type);
                inlineIcon.SetRightText(StringUtils.AddCommasToNumber(currencyReward.resource.amount));
            }
            else if (!string.IsNullOrEmpty(joinedString))
            {
                // With extras only, the text moves to the right side and the currency sprite is
                // hidden.
                inlineIcon.SetLeftText(string.Empty);
                inlineIcon.SetRightText(joinedString);
                GameObjectUtils.SetActiveIfExists(inlineIcon.InternalIconSprite, false);
            }
            else
            {
                // With nothing to show, the whole inline icon is hidden.
                inlineIcon.gameObject.SetActive(false);
            }
        }
    }
}

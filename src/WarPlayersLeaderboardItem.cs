/*
 * Fills one pooled row of the war leaderboard, pairing a player from the player's own alliance on
 * the left with the rival player at the same rank on the right. Repopulate writes each side's
 * name, role, score, morale bar and emblem. It then calls SetRole for each side's icon and role
 * label, and finally greys the row's text when a side is empty.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class WarPlayersLeaderboardItem : MonoBehaviour
{
	[SerializeField]
	private UILabel LeftName;

	[SerializeField]
	private UILabel LeftRole;

	[SerializeField]
	private UILabel LeftScore;

	[SerializeField]
	private UISprite LeftRoleIcon;

	[SerializeField]
	private UIProgressBar LeftMorale;

	[SerializeField]
	private EmblemSymbol LeftEmblem;

	[SerializeField]
	private UILabel RightName;

	[SerializeField]
	private UILabel RightRole;

	[SerializeField]
	private UILabel RightScore;

	[SerializeField]
	private UISprite RightRoleIcon;

	[SerializeField]
	private UIProgressBar RightMorale;

	[SerializeField]
	private EmblemSymbol RightEmblem;

	/// <summary>
	/// Fills one row; either side may be null, and that side is then blanked.
	/// </summary>
	public void Repopulate(WarPlayerProgressTO left, WarPlayerProgressTO right)
	{
		// The config is read from the session on every call. A null Contests leaves it null, so
		// the fallback scale of 5 applies.
		AllianceWarConfig allianceWarConfig = ((Session.Instance.Contests == null) ? null : Session.Instance.Contests.War.WarConfig);
		// Morale bars are scaled by the config's initialMorale, or by 5 without config. Example:
		// morale 3 of 5 gives 0.6.
		float maxMorale = (float)((allianceWarConfig == null) ? 5 : allianceWarConfig.initialMorale);
		if (LeftName)
		{
			LeftName.text = ((left == null) ? string.Empty : left.name);
		}
		if (LeftRole)
		{
			LeftRole.text = ((left == null) ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(left.role, AllianceUtils.IsFemale(left)));
		}
		if (LeftScore)
		{
			LeftScore.text = ((left == null) ? string.Empty : StringUtils.AddCommasToNumber(left.points));
		}
		if (LeftMorale)
		{
			LeftMorale.value = ((left == null) ? 0f : ((float)left.morale / maxMorale));
		}
		// The emblem is set up only for a present player, so an empty side leaves the emblem as it
		// was.
		if (LeftEmblem && left != null)
		{
			LeftEmblem.Setup(left.flag);
		}
		// SetRole runs after the role label was filled above and fills the same label again from
		// the role's config. An unknown role id therefore ends with an empty label even when a
		// player is present.
		SetRole(LeftRoleIcon, LeftRole, (left == null) ? null : left.role, AllianceUtils.IsFemale(left));
		if (RightName)
		{
			RightName.text = ((right == null) ? string.Empty : right.name);
		}
		if (RightRole)
		{
			RightRole.text = ((right == null) ? string.Empty : AllianceUtils.GetLocalisedRoleSingular(right.role, AllianceUtils.IsFemale(right)));
		}
		if (RightScore)
		{
			RightScore.text = ((right == null) ? string.Empty : StringUtils.AddCommasToNumber(right.points));
		}
		if (RightMorale)
		{
			RightMorale.value = ((right == null) ? 0f : ((float)right.morale / maxMorale));
		}
		if (RightEmblem && right != null)
		{
			RightEmblem.Setup(right.flag);
		}
		SetRole(RightRoleIcon, RightRole, (right == null) ? null : right.role, AllianceUtils.IsFemale(right));
		// A row is white only when both sides have a player; a row with one side empty is grey.
		bool hasBothPlayers = left != null && right != null;
		// Only the names, roles and scores are tinted; morale bars, emblems and role icons keep
		// their own colours.
		Color color = ((!hasBothPlayers) ? Color.gray : Color.white);
		if (LeftName)
		{
			LeftName.color = color;
		}
		if (RightName)
		{
			RightName.color = color;
		}
		if (LeftRole)
		{
			LeftRole.color = color;
		}
		if (RightRole)
		{
			RightRole.color = color;
		}
		if (LeftScore)
		{
			LeftScore.color = color;
		}
		if (RightScore)
		{
			RightScore.color = color;
		}
	}

	/// <summary>
	/// An unknown role id hides the icon and clears the label.
	/// </summary>
	private void SetRole(UISprite sprite, UILabel roleLbl, string roleId, bool isFemale)
	{
		AllianceRole allianceRoleConfigById = Config.Shared.GetAllianceRoleConfigById(roleId);
		if (allianceRoleConfigById != null)
		{
			if (sprite)
			{
				sprite.enabled = true;
				// The sprite is re-enabled here because an earlier empty or unknown row may have
				// hidden it. The icon is then loaded from the role config.
				ResourceLoader.Instance.LoadInto(sprite, allianceRoleConfigById.icon);
			}
			PopulateUtil.Populate(roleLbl, AllianceUtils.GetLocalisedRoleSingular(allianceRoleConfigById.id, isFemale));
		}
		else
		{
			if (sprite)
			{
				sprite.enabled = false;
			}
			PopulateUtil.Populate(roleLbl, string.Empty);
		}
	}
}

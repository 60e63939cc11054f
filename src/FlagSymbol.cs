/*
 * Shows an alliance badge from sprites, picking an icon atlas and a tint from the first letter of
 * the alliance name, and hides its own object when there is no alliance.
 */
using System;

using UnityEngine;
using VoidCore.Model;

using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class FlagSymbol : MonoBehaviour, Symbolic 
{	
	public FlagSymbolAutoMode AutoMode = FlagSymbolAutoMode.Disable;

	public UISprite InternalIconSprite;
	public UISprite InternalBackgroundSprite;
	public UISprite LinkedBackground;
	
	public enum FlagSymbolAutoMode
	{
		Disable,
		OwnAlliance,
		RivalAlliance,
	}
	
	/// <summary>
	/// Disable does nothing here, leaving the badge to SetAlliance calls.
	/// </summary>
	void Start()
	{
		if(AutoMode == FlagSymbolAutoMode.OwnAlliance)
		{
			SetAlliance(Session.Instance.MyAlliance);
		}
		else if(AutoMode == FlagSymbolAutoMode.RivalAlliance)
		{
			WarContestStage war = Session.Instance.Contests.War;
			SetAlliance(war.GetRivalAlliance());
		}
	}
	
	/// <summary>
	/// Letter bands: up to f, g to k, l to o, p to u, and anything later keeps the boar emblem. An
	/// empty name counts as a space, which falls in the first band, as do digits. Example: "Wolves"
	/// gives 'w', so the boar atlas is used.
	/// </summary>
	public void SetAlliance(Alliance alliance)
	{
		if(alliance != null)
		{
			string atlas = "emblem_Boar";
			string name = alliance.Name;
			char initial = string.IsNullOrEmpty(name) ? ' ' : name.ToLower()[0];
			if(initial <= 'f')
			{
				atlas = "Alliance-Bonfire";
			}
			else if(initial <= 'k')
			{
				atlas = "Alliance-Hulk";
			}
			else if(initial < 'p')
			{
				atlas = "Alliance-Lion";
			}
			else if(initial <= 'u')
			{
				atlas = "Alliance-Pig";
			}

			ResourceLoader.Instance.LoadInto(InternalIconSprite, "Textures/Atlases/IconsAtlas/" + atlas, true);

			Color col = GetColor(alliance);
			
			if(InternalBackgroundSprite)
			{
				InternalBackgroundSprite.color = col;
			}
			
			if(LinkedBackground)
			{
				LinkedBackground.color = col;
			}

			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Builds an Alliance from the search item's alliance data through the session before showing
	/// it.
	/// </summary>
	public void SetAllianceTo(AllianceSearchTO item)
	{
		SetAlliance(Session.Instance.Alliances.PopulateFromTO(item.alliance, true));
	}

	/// <summary>
	/// Uses the same letter bands as SetAlliance, so the two must change together; letters after u
	/// keep Color.blue, and a null alliance gives Color.clear.
	/// </summary>
	public static Color GetColor(Alliance alliance)
	{
		if(alliance != null)
		{
			Color col = Color.blue;

			string name = alliance.Name;
			char initial = string.IsNullOrEmpty(name) ? ' ' : name.ToLower()[0];
			if(initial <= 'f')
			{
				col = StringUtils.GetColorFromHexString("090909");
			}
			else if(initial <= 'k')
			{
				col = StringUtils.GetColorFromHexString("4a9775");
			}
			else if(initial < 'p')
			{
				col = StringUtils.GetColorFromHexString("cda248");
			}
			else if(initial <= 'u')
			{
				col = StringUtils.GetColorFromHexString("8d5d7c");
			}

			return col;
		}
		else
		{
			return Color.clear;
		}
	}
}

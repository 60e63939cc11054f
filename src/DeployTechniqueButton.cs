using System;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A button of the battle HUD's technique bar: the technique of one troop of the troop bar. Once
/// the troop is on the field and the attacker has the mana, tapping a target with the button
/// selected makes the troop perform its technique there. The button over the troop's target on
/// the field (TargetButton) does the same.
/// </summary>
public class DeployTechniqueButton : BattleDeployButton
{
	public UIScalingSprite Icon;
	public UILabel ManaCostLabel;
	public TargetDeployTechniqueButton TargetButton;
	public GameObject RadiusViewPrefab;

	/// <summary>
	/// Told the troop whose technique is being aimed while the button is held, and null when let go.
	/// </summary>
	public Action<TileEntity> TechniquePressChanged;

	public int Index { get; private set; }
	public int TechniqueLevel { get; private set; }

	/// <summary>
	/// The troop on the field, once it has been deployed.
	/// </summary>
	public TileEntity TroopEntity { get; private set; }

	private TileWorld World
	{
		get { return TileWorld.Primary; }
	}

	public void SetTroop(TroopTemplate troop, int index, int techniqueLevel)
	{
		TroopTemplate = troop;
		Index = index;
		TechniqueLevel = techniqueLevel;
		HaveSpent = false;
		TroopEntity = null;
		TechniqueTemplate technique = EntityConfigUtils.GetTechnique(troop);
		if (Icon != null && technique != null && technique.icon != null)
		{
			ResourceLoader.Instance.LoadInto(Icon, technique.icon, true);
		}
		if (ManaCostLabel != null)
		{
			ManaCostLabel.text = technique != null ? StringUtils.AddCommasToNumber(technique.manaCost) : string.Empty;
		}
	}

	private void Update()
	{
		TileWorld world = World;
		if (world == null || TroopTemplate == null)
		{
			return;
		}
		TileEntity entity = world.GetUniqueEntityForTroopButton(TroopTemplate);
		if (entity != TroopEntity)
		{
			TroopEntity = entity;
			Reposition();
		}
		if (TroopEntity != null && (TroopEntity.IsRemoved || !TroopEntity.Status.Alive))
		{
			HaveSpent = true;
		}
	}

	/// <summary>
	/// Puts the button over the troop's target on the field for the troop now deployed.
	/// </summary>
	public void Reposition()
	{
		if (TargetButton == null)
		{
			return;
		}
		bool show = TroopEntity != null && !HaveSpent;
		TargetButton.gameObject.SetActive(show);
		if (show)
		{
			TargetButton.Init(TroopEntity, (b, pressed) => WasPressed(pressed), b => HandleOnClick(null));
		}
	}

	/// <summary>
	/// Whether the troop can perform its technique now (on target, when one is given).
	/// </summary>
	public bool CanDoAbility(TileEntity target = null)
	{
		TileWorld world = World;
		if (HaveSpent || world == null || TroopEntity == null || TroopEntity.IsRemoved || !TroopEntity.Status.Alive)
		{
			return false;
		}
		EntityTechnique technique = TroopEntity.Technique;
		if (technique == null || !technique.HasTechnique() || technique.TechniqueIsInProgress() || !world.MayDeployTechnique())
		{
			return false;
		}
		if (world.AttackerState == null || !world.AttackerState.HasEnoughManaForTechnique(TroopEntity))
		{
			return false;
		}
		return target == null || TroopEntity.Abilities.CanCastToTarget(target, technique.GetTechniqueTemplate().abilityToCast);
	}

	public override bool CanDeploy()
	{
		return CanDoAbility();
	}

	protected override void WasPressed(bool pressed)
	{
		if (TechniquePressChanged != null)
		{
			TechniquePressChanged(pressed ? TroopEntity : null);
		}
	}

	public override bool TryDeploy(Vector2 position, bool withVisualisation)
	{
		if (!CanDoAbility())
		{
			return false;
		}
		World.InputProvider.AddUnitTechnique(TroopTemplate, position.x, position.y);
		HaveSpent = true;
		Reposition();
		return true;
	}

	public override DeployRadiusView CreateRadiusView()
	{
		TechniqueTemplate technique = EntityConfigUtils.GetTechnique(TroopTemplate);
		return DeployRadiusView.Create(RadiusViewPrefab, technique != null ? technique.techniqueRange : 1f);
	}
}

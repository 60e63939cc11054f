using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The battle HUD's boost button: before the battle it opens the choice of boost, after that
/// tapping the field with it selected casts the chosen boost there, while the attacker may still
/// use a boost and has one of it left. A boost cast is taken from the player's boosts.
/// </summary>
public class DeployBoostButton : BattleDeployButton
{
	public UIScalingSprite Icon;
	public UILabel CountLabel;
	public GameObject RadiusViewPrefab;

	public BattleBoost Boost { get; private set; }

	private TileWorld world;

	public void SetBoost(TileWorld world, BattleBoost boost)
	{
		this.world = world;
		Boost = boost;
		if (Icon != null && boost != null && boost.uiImage != null)
		{
			ResourceLoader.Instance.LoadInto(Icon, boost.uiImage, true);
		}
		SetText(boost != null ? Lang.Tran(boost.name, boost.name) : string.Empty);
		UpdateCount();
	}

	private void Update()
	{
		UpdateCount();
	}

	private OwnedBoost GetOwned()
	{
		if (world == null || world.AttackerState == null || Boost == null)
		{
			return null;
		}
		return world.AttackerState.GetAvailableBoosts().Find(b => b.boost == Boost);
	}

	private void UpdateCount()
	{
		OwnedBoost owned = GetOwned();
		HaveSpent = owned == null || world == null || !world.AttackerState.CanSpendBoost();
		if (CountLabel != null)
		{
			CountLabel.text = owned != null ? owned.Count.ToString() : "0";
		}
	}

	public override bool CanDeploy()
	{
		return GetOwned() != null && world.AttackerState.CanSpendBoost();
	}

	public override bool TryDeploy(Vector2 position, bool withVisualisation)
	{
		if (!CanDeploy())
		{
			return false;
		}
		world.InputProvider.AddDeployBoost(Boost, position.x, position.y);
		if (Session.HasProfile)
		{
			Session.Instance.Profile.Boosts.SpendBoost(Boost);
		}
		UpdateCount();
		return true;
	}

	public override DeployRadiusView CreateRadiusView()
	{
		AbilityTemplate ability = Boost != null ? Boost.ability : null;
		return DeployRadiusView.Create(RadiusViewPrefab, ability != null && ability.range != null ? ability.range.max : 1f);
	}
}

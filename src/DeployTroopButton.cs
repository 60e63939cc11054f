using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// A button of the battle HUD's troop bar: one troop the attacker brought. Tapping the field with
/// it selected sends the troop down there by shuttle, once; a troop of a reinforcement shuttle can
/// go only once reinforcements have come. A troop is sent down only on ground the map lets troops
/// land on.
/// </summary>
public class DeployTroopButton : BattleDeployButton
{
	public UIScalingSprite Portrait;
	public GameObject PostWaveMarker;
	public GameObject SpentMarker;
	public GameObject RadiusViewPrefab;

	/// <summary>
	/// Radius of the circle shown where a troop is being put down, in tiles.
	/// </summary>
	public float DeployRadius = 1f;

	public int Index { get; private set; }
	public bool PostWave { get; private set; }
	public int TechniqueLevel { get; private set; }

	private TileWorld World
	{
		get { return TileWorld.Primary; }
	}

	public void SetTroop(TroopTemplate troop, int index, bool postWave, int techniqueLevel)
	{
		TroopTemplate = troop;
		Index = index;
		PostWave = postWave;
		TechniqueLevel = techniqueLevel;
		HaveSpent = false;
		if (Portrait != null && troop != null)
		{
			ResourceLoader.Instance.LoadInto(Portrait, TroopUtils.GetPortrait(troop), true);
		}
		SetText(troop != null ? Lang.Tran(EntityTemplateCommonUtils.GetName(troop)) : string.Empty);
		UpdateMarkers();
	}

	private void Update()
	{
		if (TroopTemplate != null && World != null && World.AttackerState != null)
		{
			HaveSpent = World.AttackerState.HasSpentTroop(TroopTemplate);
		}
		UpdateMarkers();
	}

	private void UpdateMarkers()
	{
		GameObjectUtils.SetActiveIfExists(SpentMarker, HaveSpent);
		GameObjectUtils.SetActiveIfExists(PostWaveMarker, PostWave && !ReinforcementsArrived());
	}

	private bool ReinforcementsArrived()
	{
		BattleDirector director = World != null ? World.BattleDirector : null;
		return director != null && director.AreReinforcementsAvailable();
	}

	public override bool CanDeploy()
	{
		TileWorld world = World;
		return TroopTemplate != null && world != null && world.AttackerState != null && !HaveSpent
			&& world.AttackerState.GetShuttleForTroop(TroopTemplate.id) != null
			&& (!PostWave || ReinforcementsArrived());
	}

	public override bool TryDeploy(Vector2 position, bool withVisualisation)
	{
		if (!CanDeploy() || !World.DeployMap.IsDeployable(position.x, position.y))
		{
			return false;
		}
		World.InputProvider.AddDeployTroop(TroopTemplate, position.x, position.y, TechniqueLevel);
		HaveSpent = true;
		UpdateMarkers();
		return true;
	}

	public override DeployRadiusView CreateRadiusView()
	{
		return DeployRadiusView.Create(RadiusViewPrefab, DeployRadius);
	}
}

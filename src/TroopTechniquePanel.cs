using com.torvinex.wolf.config;
using UnityEngine;

/// <summary>
/// The technique of a troop in its detail view: icon, name and description. A troop without a
/// technique shows the no-technique object instead, when there is one, or nothing.
/// </summary>
public class TroopTechniquePanel : MonoBehaviour
{
	[SerializeField]
	private GameObject techniqueRoot;
	[SerializeField]
	private GameObject noTechniqueRoot;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel descriptionLabel;
	[SerializeField]
	private UIScalingSprite icon;

	public TechniqueTemplate Technique { get; private set; }

	public void Setup(TechniqueTemplate technique)
	{
		Technique = technique;
		bool hasTechnique = technique != null;
		if (techniqueRoot != null)
		{
			techniqueRoot.SetActive(hasTechnique);
		}
		else
		{
			gameObject.SetActive(hasTechnique || noTechniqueRoot != null);
		}
		GameObjectUtils.SetActiveIfExists(noTechniqueRoot, !hasTechnique);
		if (!hasTechnique)
		{
			return;
		}

		if (nameLabel != null)
		{
			nameLabel.text = Lang.Tran(technique.name);
		}
		if (descriptionLabel != null)
		{
			descriptionLabel.text = string.IsNullOrEmpty(technique.description) ? Lang.TranDesc(technique.name) : Lang.Tran(technique.description);
		}
		if (icon != null)
		{
			icon.gameObject.SetActive(technique.icon != null);
			if (technique.icon != null)
			{
				ResourceLoader.Instance.LoadInto(icon, technique.icon);
			}
		}
	}
}

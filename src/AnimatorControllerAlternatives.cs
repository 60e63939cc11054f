using UnityEngine;

/// <summary>
/// Names the animator controllers a troop model uses in each place it appears (on the home base,
/// in battle, in the UI), so one model can be animated differently in each.
/// </summary>
public class AnimatorControllerAlternatives : MonoBehaviour
{
	public string CanvasController;
	public string BattleController;
	public string UIController;

	/// <summary>
	/// The controller for a place; null when the model names none for it.
	/// </summary>
	public RuntimeAnimatorController GetController(TroopSubViewComponent.AnimatorControllerType type)
	{
		string id;
		switch (type)
		{
			case TroopSubViewComponent.AnimatorControllerType.Canvas: id = CanvasController; break;
			case TroopSubViewComponent.AnimatorControllerType.Battle: id = BattleController; break;
			case TroopSubViewComponent.AnimatorControllerType.UI: id = UIController; break;
			default: id = null; break;
		}
		return string.IsNullOrEmpty(id) ? null : ResourceLoader.Instance.Load<RuntimeAnimatorController>(id);
	}
}

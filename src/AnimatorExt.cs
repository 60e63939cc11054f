using UnityEngine;

/// <summary>
/// Animator calls that do nothing when the controller lacks the parameter, instead of logging a
/// warning for it.
/// </summary>
public static class AnimatorExt
{
	public static bool HasParameter(Animator animator, string name, AnimatorControllerParameterType type)
	{
		if (animator == null || string.IsNullOrEmpty(name)) {
			return false;
		}
		foreach (AnimatorControllerParameter parameter in animator.parameters) {
			if (parameter.name == name && parameter.type == type) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets the trigger when the animator's controller declares it; true when it was set.
	/// </summary>
	public static bool SetTriggerIfExists(Animator animator, string name)
	{
		if (!HasParameter(animator, name, AnimatorControllerParameterType.Trigger)) {
			return false;
		}
		animator.SetTrigger(name);
		return true;
	}
}

using UnityEngine;

/// <summary>
/// Sets animator parameters only where the animator's controller has them, so one view script can
/// drive models whose controllers differ.
/// </summary>
public static class AnimatorUtils
{
	public static bool HasParam(this Animator animator, string name, AnimatorControllerParameterType type)
	{
		if (animator == null || animator.runtimeAnimatorController == null)
		{
			return false;
		}
		foreach (AnimatorControllerParameter parameter in animator.parameters)
		{
			if (parameter.name == name && parameter.type == type)
			{
				return true;
			}
		}
		return false;
	}

	public static void SetBoolIfExists(this Animator animator, string name, bool value)
	{
		if (HasParam(animator, name, AnimatorControllerParameterType.Bool))
		{
			animator.SetBool(name, value);
		}
	}

	public static void SetTriggerIfExists(this Animator animator, string name)
	{
		if (HasParam(animator, name, AnimatorControllerParameterType.Trigger))
		{
			animator.SetTrigger(name);
		}
	}
}

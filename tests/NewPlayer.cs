using UnityEngine;
using Xunit;

/// <summary>
/// A new player is first asked for a name; the tests that play past the start give one, as a
/// player does.
/// </summary>
static class NewPlayer
{
	/// <summary>Waits for the naming dialog of the new player and confirms a name in it.</summary>
	public static void Name()
	{
		Assert.True(EngineLoop.RunUntil(() => RootUI.Instance.GetCurrentDialog() is NamePlayerDialog, 15f), "the new player was not asked for a name");
		NamePlayerDialog naming = (NamePlayerDialog)RootUI.Instance.GetCurrentDialog();
		naming.input.value = "Tester";
		UICamera.Click(naming.transform.Find("Confirm").gameObject);
		EngineLoop.RunUntil(() => false, 0.5f);
	}
}

using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// The prompt overlay of a character speaking a line of a dialogue. A dialogue script's text has
/// one line per speech, "&lt;dialogue action type id&gt;: &lt;text key&gt;"; the action type names the
/// prompt prefab that says it (which character, on which side). Each line becomes a prompt that
/// pauses the game and waits for a tap.
/// </summary>
public class DialoguePromptOverlay : ActionPromptOverlay
{
	/// <summary>
	/// The prompt actions of the dialogue's lines, in order. Blank lines are skipped, and so are
	/// lines that name no known action type; those are logged when reportErrors is set.
	/// </summary>
	public static IEnumerable<BaseAction> ParseDialogue(string dialogue, bool reportErrors)
	{
		List<BaseAction> actions = new List<BaseAction>();
		if (string.IsNullOrEmpty(dialogue))
		{
			return actions;
		}
		string[] lines = dialogue.Replace("\r\n", "\n").Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line.Length == 0)
			{
				continue;
			}
			int colon = line.IndexOf(':');
			DialogueActionType type = colon > 0 ? Config.Shared.GetDialogueActionTypeById(line.Substring(0, colon).Trim()) : null;
			if (type == null)
			{
				if (reportErrors)
				{
					Logger.ErrorCh("actions", "Dialogue line " + (i + 1) + " names no dialogue action type: " + line);
				}
				continue;
			}
			actions.Add(new PromptAction
			{
				prefab_id = type.prefab_id,
				strings = new[] { line.Substring(colon + 1).Trim() },
				tappable = true,
				pause = true,
			});
		}
		return actions;
	}
}

/// <summary>
/// The dialog that holds the alliance search (SearchAllianceUI), opened from the alliance
/// leaderboard's search button.
/// </summary>
public class SearchAllianceDialog : BaseDialog
{
	public static SearchAllianceDialog Show()
	{
		return RootUI.AddDialogPrefab<SearchAllianceDialog>(ResourceLoader.Instance.Load("UI/dialogs/SearchAllianceDialog"));
	}
}

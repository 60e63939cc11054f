/*
 * Lists every conflicting profile during a login conflict and lets the player pick one. Each
 * entry's button opens the confirmation dialog, whose callback closes this list once the choice is
 * resolved. Background clicks and the Escape key are ignored, so the player must make a choice.
 */
using com.torvinex.rpc.userservice;
using System.Linq;
using UnityEngine;

public class ProfileConflictDialog : BaseDialog
{
    [SerializeField]
    ProfileConflictProfile ConflictPrefab;
    [SerializeField]
    SAUIGrid ConflictsGrid;

    public static bool ShouldShowConflicts()
    {
        var conflicts = Session.Instance.ProfileConflicts;
        var myClide = Session.Instance.Profile.Clide;
        // Same rule as the confirmation dialog: more than one profile listed, and one of them is
        // the current profile.
        return conflicts != null && conflicts.Count > 1 && conflicts.Any(c => c.clide == myClide);
    }

    public static void Show()
    {
        var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.profileConflictDialog);
        var ui = RootUI.AddDialogPrefab<ProfileConflictDialog>(prefab);
        ui.SetupConflicts();
    }

    private void SetupConflicts()
    {
        this.ConflictsGrid.Populate(ConflictPrefab, Session.Instance.ProfileConflicts, (ui, conflict) =>
        {
            ui.Setup(conflict);
            ui.Button.ResetOnClick(sym =>
            {
                ProfileConflictConfirmDialog.Show(conflict, () => Close());
            });
        });
    }

    public override void CloseFromBackground()
    {
        // can't close this dialog via background
    }

    public override void CloseFromEscKey()
    {
        // can't close this dialog via esc key
    }
}

/*
 * Confirms the player's choice of one profile during a login conflict. Show loads the dialog
 * prefab and sets it up with a single conflict entry. Clicking that entry clears the session's
 * conflict list and signs in again with the chosen login method. It restarts the app if the chosen
 * profile is not the current one, then closes the dialog and runs the callback.
 */
using com.torvinex.rpc.userservice;
using comms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProfileConflictConfirmDialog : BaseDialog
{
    [SerializeField]
    ProfileConflictProfile ConflictPrefab;
    [SerializeField]
    SAUIGrid ConflictsGrid;

    public static bool ShouldShowConflicts()
    {
        var conflicts = Session.Instance.ProfileConflicts;
        var myClide = Session.Instance.Profile.Clide;
        // Conflicts matter only when more than one profile is listed and the current profile is
        // one of them.
        return conflicts != null && conflicts.Count > 1 && conflicts.Any(c => c.clide == myClide);
    }

    public static void Show(LoginConflict conflict, Action onConfirm)
    {
        var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.profileConflictConfirmDialog);
        var ui = RootUI.AddDialogPrefab<ProfileConflictConfirmDialog>(prefab);
        ui.Setup(conflict, onConfirm);
    }

    private void Setup(LoginConflict conflict, Action onConfirm)
    {
        this.ConflictsGrid.Populate(ConflictPrefab, new List<LoginConflict> { conflict }, (ui, c) =>
        {
            ui.Setup(c);
            ui.Button.ResetOnClick(sym =>
            {
                // Clearing the list first makes ShouldShowConflicts return false from here on.
                Session.Instance.ProfileConflicts = null;
                var restart = Session.Instance.Profile.Clide != conflict.clide;
                // Started on the session object rather than on this dialog, so the coroutine is
                // not tied to this dialog's object, which Close may remove.
                Session.Instance.StartCoroutine(ResolveLoginConflict(restart, conflict.type, onConfirm));
            });
        });
    }

    protected IEnumerator ResolveLoginConflict(bool restart, LoginBy resolveConflictBy, Action onConfirm)
    {
        DeviceSettings.AuthLoginBy = resolveConflictBy;
        var transition = Transition.Show(TransitionType.QuickLoad);

        var net = Session.Instance.Network;
        net.Auth();
        // Checks once per frame until authentication leaves the Authenticating state, whatever its
        // outcome.
        while (net.Status == WolfNetwork.WolfNetworkStatus.Authenticating)
        {
            yield return null;
        }

        transition.Release();

        if (restart)
        {
            App.Instance.Restart();
        }

        Close();
        if (onConfirm != null)
            onConfirm();

        yield return null;
    }
}

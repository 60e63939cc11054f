/*
 * Sends an entered promo code to the server and swaps the submit button for a spinner while
 * waiting. On success it closes; on failure it restores the button and opens an error dialog.
 */
using UnityEngine;

public class PromoCodeEntryDialog : BaseDialog
{
    [SerializeField]
    private UIInput codeEntry;

    [SerializeField]
    private GameObject loadingSpinner;

    [SerializeField]
    private ButtonSymbol submitButton;

    [SerializeField]
    private PromoCodeErrorDialog errorDialogPrefab;

    protected override void Start()
    {
        base.Start();
        SetLoading(false);
    }

    public void SubmitCode()
    {
        // Blank or whitespace-only input sends nothing, but the untrimmed value is what gets sent.
        if (codeEntry.value != null && codeEntry.value.Trim().Length > 0)
        {
            SetLoading(true);

            comms.RedeemPromoCode.Send(codeEntry.value, delegate(com.torvinex.wolf.commands.RespRedeemPromoCode.RedeemPromoCodeResult? result)
            {
                // A null result is treated as a network failure; any other result except Ok shows
                // a reason-specific error.
                if (!result.HasValue || result != com.torvinex.wolf.commands.RespRedeemPromoCode.RedeemPromoCodeResult.Ok)
                {
                    SetLoading(false);
                    var errorDialog = RootUI.AddDialogPrefab<PromoCodeErrorDialog>(errorDialogPrefab.gameObject);
                    if (result.HasValue)
                    {
                        errorDialog.Setup(result.Value);
                    }
                    else
                    {
                        errorDialog.SetupNetworkFail();
                    }
                }
                else
                {
                    // Success closes the dialog without turning off the spinner.
                    Close();
                }
            });
        }
    }

    private void SetLoading(bool loading)
    {
        // The submit button and the spinner are always shown in opposite states.
        GameObjectUtils.SetActiveIfExists(submitButton, !loading);
        GameObjectUtils.SetActiveIfExists(loadingSpinner, loading);
    }
}

/*
 * Shows a translated reason for a failed promo code, with the key built from the lower-cased
 * result name, so Ok would give promocode-error-ok.
 */
using UnityEngine;

public class PromoCodeErrorDialog : BaseDialog
{
    [SerializeField]
    private UILabel reason;

    public void Setup(com.torvinex.wolf.commands.RespRedeemPromoCode.RedeemPromoCodeResult value)
    {
        reason.text = Lang.Tran("promocode-error-" + value.ToString().ToLower());
    }

    public void SetupNetworkFail()
    {
        reason.text = Lang.Tran("promocode-network-error");
    }
}

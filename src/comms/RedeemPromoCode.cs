using System;
using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Redeems a promo code. The code is sent as given; the server judges it. The callback gets
    /// the server's result, or null when no result came back (the server could not be reached, or
    /// it answered with an error instead of a result).
    /// </summary>
    public class RedeemPromoCode : WolfServiceCommand
    {
        private string code;

        public static void Send(string code, Action<RespRedeemPromoCode.RedeemPromoCodeResult?> onResult)
        {
            var command = new RedeemPromoCode();
            command.code = code;
            command.Execute(resp =>
            {
                RespRedeemPromoCode.RedeemPromoCodeResult? result = null;
                if (resp != null && resp.status == RespStatus.OK && resp.redeemPromoCode != null)
                {
                    result = resp.redeemPromoCode.result;
                }
                onResult(result);
            }, () => onResult(null));
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.redeemPromoCode = new ReqRedeemPromoCode
            {
                code = code
            };
            req.type = ReqRepType.RedeemPromoCode;
        }
    }
}

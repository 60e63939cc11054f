using System;
using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms
{
    /// <summary>
    /// Fetches another player, by clide, as the server has them: profile, base layout and troops.
    /// The answer comes in the response's visitPlayer. StartVisitCoroutine goes on to visit that
    /// player's base.
    /// </summary>
    public class GetPlayerCommand : WolfServiceCommand
    {
        public string clide;

        /// <summary>
        /// Fetches the player and, once the answer is in, travels to a visit of their base. Leaving
        /// the visit runs exitOverride when one is given, otherwise it goes home. With
        /// showTransition a loading screen covers the wait for the answer too, not only the
        /// journey.
        /// </summary>
        public static Coroutine StartVisitCoroutine(string clide, Action exitOverride, bool showTransition = false)
        {
            var command = new GetPlayerCommand() { clide = clide };
            return Session.Instance.StartCoroutine(command.VisitCoroutine(exitOverride, showTransition));
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.visitPlayer = new ReqVisitPlayer
            {
                clide = clide
            };
            req.type = ReqRepType.VisitPlayer;
        }

        private IEnumerator VisitCoroutine(Action exitOverride, bool showTransition)
        {
            Transition.Lock transition = showTransition ? Transition.Show(TransitionType.QuickLoad) : null;

            var result = new WolfServiceResult();
            yield return Session.Instance.StartCoroutine(Execute(result));

            WolfServiceResp resp = result.Response;
            PlayerTO player = resp != null && resp.status == RespStatus.OK && resp.visitPlayer != null ? resp.visitPlayer.player : null;
            if (player != null && player.villageLayout != null)
            {
                var profile = new PlayerProfile();
                profile.PopulateFromTO(player, false, true);
                var setup = new VisitWorldSetup(player.villageLayout, profile);
                setup.ExitOverride = exitOverride;
                // The loading screen, if up, is handed on to the journey, which releases it.
                Session.Instance.Scenes.GoToWorldSetup(setup, null, transition);
                yield break;
            }

            if (transition != null)
            {
                transition.Release();
            }

            if (result.Offline)
            {
                OfflineUtils.ShowOfflineDialog();
            }
            else
            {
                Logger.WarnCh("comms", "Failed to get player " + clide + ": " + (resp == null ? "no response" : resp.status + " " + resp.errorMessage));
            }
        }
    }
}

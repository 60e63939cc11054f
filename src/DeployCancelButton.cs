using UnityEngine;

/// <summary>
/// Marks the part of the battle HUD that a deploy drag is let go over to cancel it: a touch over
/// it never deploys (see BattleDeployButton.DeployBlockedByUI).
/// </summary>
public class DeployCancelButton : MonoBehaviour
{
}

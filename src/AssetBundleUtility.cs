/*
 * Works out which asset bundles a campaign or its triggers will need by walking nested actions and
 * dialogue scripts, and appends each bundle name it finds to a list the caller owns. Collection
 * fans out from triggers, campaign nodes and action sequences down to single actions. At each
 * action the runtime type decides what is added: prompt prefabs are looked up by id, troop
 * deployments ask TroopUtils for canvas bundles, and dialogue and wait actions recurse. Names are
 * never deduplicated, so a bundle reached twice is appended twice. The platform helpers map the
 * running player to a platform name string.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public static class AssetBundleUtility
{
    public static string GetPlatformName()
    {
        return AssetBundleUtility.GetPlatformForAssetBundles(Application.platform);
    }

    /// <summary>
    /// Returns null for any platform not listed, such as editor or Linux players, so callers must
    /// handle a missing name; both web player platforms share one name.
    /// </summary>
    private static string GetPlatformForAssetBundles(RuntimePlatform platform)
    {
        RuntimePlatform runtimePlatform = platform;
        switch (runtimePlatform)
        {
            case RuntimePlatform.Android:
                return "Android";

            case RuntimePlatform.IPhonePlayer:
                return "iOS";

            case RuntimePlatform.WebGLPlayer:
                return "WebGL";

            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
                return "WebPlayer";

            case RuntimePlatform.WindowsPlayer:
                return "Windows";

            case RuntimePlatform.OSXPlayer:
                return "OSX";

            default:
                return null;
        }
    }

    public static void GetRequiredAssetBundleNames(this IEnumerable<WorldTrigger> worldTriggers, List<string> assetBundleNames)
    {
        foreach (WorldTrigger current in worldTriggers)
        {
            current.actions.GetRequiredAssetBundleNames(assetBundleNames);
        }
    }

    public static void GetRequiredAssetBundleNames(this IEnumerable<CampaignNode> campaignNodes, List<string> assetBundleNames)
    {
        foreach (CampaignNode current in campaignNodes)
        {
            current.GetRequiredAssetBundleNames(assetBundleNames);
        }
    }

    /// <summary>
    /// Gathers from the lose, win and start dialogs in that order; any of them may be null, because
    /// the DialogScript overload is an extension method that checks for null itself.
    /// </summary>
    public static void GetRequiredAssetBundleNames(this CampaignNode campaignNode, List<string> assetBundleNames)
    {
        campaignNode.endLoseDialog.GetRequiredAssetBundleNames(assetBundleNames);
        campaignNode.endWinDialog.GetRequiredAssetBundleNames(assetBundleNames);
        campaignNode.startDialog.GetRequiredAssetBundleNames(assetBundleNames);
    }

    public static void GetRequiredAssetBundleNames(this IEnumerable<BaseAction> actions, List<string> assetBundleNames)
    {
        foreach (BaseAction current in actions)
        {
            current.GetRequiredAssetBundleNames(assetBundleNames);
        }
    }

    /// <summary>
    /// The dialogue text is parsed into actions and fed back through the action overloads, so a
    /// dialogue can pull in prompts, deployments or further dialogues.
    /// </summary>
    private static void GetRequiredAssetBundleNames(this DialogScript dialogueScript, List<string> assetBundleNames)
    {
        if (dialogueScript != null)
        {
            IEnumerable<BaseAction> enumerable = DialoguePromptOverlay.ParseDialogue(dialogueScript.dialogue, false);
            enumerable.GetRequiredAssetBundleNames(assetBundleNames);
        }
    }

    /// <summary>
    /// Dispatches on the action's runtime type; types not matched here contribute nothing.
    /// </summary>
    public static void GetRequiredAssetBundleNames(this BaseAction baseAction, List<string> assetBundleNames)
    {
        if (baseAction is DialogueAction)
        {
            DialogueAction dialogueAction = (DialogueAction)baseAction;
            dialogueAction.dialogueScript.GetRequiredAssetBundleNames(assetBundleNames);
            return;
        }

        if (baseAction is PromptAction)
        {
            PromptAction promptAction = (PromptAction)baseAction;
            // Both the main and the child prefab ids are looked up; an empty id on either is
            // skipped by AddBestMatchAssetBundleName.
            AssetBundleUtility.AddBestMatchAssetBundleName(assetBundleNames, promptAction.prefab_id);
            AssetBundleUtility.AddBestMatchAssetBundleName(assetBundleNames, promptAction.childPrefab_id);
            return;
        }

        if (baseAction is WorldDeployTroopAction)
        {
            WorldDeployTroopAction worldDeployTroopAction = (WorldDeployTroopAction)baseAction;
            // Without a loaded profile there is no faction to pick, so the troop adds no bundles.
            if (Session.HasProfile)
            {
                UserProfile profile = Session.Instance.Profile;
                // An attacking deployment uses the opposite faction's config, otherwise the
                // player's own faction config.
                FactionConfig factionConfig = (!worldDeployTroopAction.attacking) ? profile.GetFactionConfig() : profile.GetOppositeFactionConfig();
                TroopUtils.GetCanvasAssetBundles(worldDeployTroopAction.troop, factionConfig, assetBundleNames);
                return;
            }
        }
        else if (baseAction is WorldWaitAction)
        {
            WorldWaitAction worldWaitAction = (WorldWaitAction)baseAction;
            // Nested actions are visited recursively, so waits inside waits are handled to any
            // depth.
            foreach (BaseAction current in worldWaitAction.actions)
            {
                current.GetRequiredAssetBundleNames(assetBundleNames);
            }
        }
    }

    /// <summary>
    /// Adds nothing when the id is null or empty, or when ResourceLoader returns an empty match;
    /// otherwise the single best-match name is appended.
    /// </summary>
    public static void AddBestMatchAssetBundleName(List<string> assetBundleNames, string assetId)
    {
        if (!string.IsNullOrEmpty(assetId))
        {
            string bestMatchAssetBundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(assetId);
            if (!string.IsNullOrEmpty(bestMatchAssetBundleName))
            {
                assetBundleNames.Add(bestMatchAssetBundleName);
            }
        }
    }
}

/*
 * Fills one tutorial slide panel with a translated title, a translated text and a background
 * image, turning *starred* words in the text into NGUI color markup.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using com.torvinex.wolf.config;

public class TutorialSlidePanel : MonoBehaviour
{	
    [SerializeField]
    UILabel titleLabel;
    
    [SerializeField]
    UILabel descLabel;

    [SerializeField]
    UISprite backgroundImage;

    /// <summary>
    /// Public so each panel can set its own markup; $1 is the text between the asterisks.
    /// </summary>
    public string emphasisReplacement = "[E9A30E]$1[-]";
    private static string emphasisPattern = @"\*([^*]*)\*";
    private static Regex emphasisRegex;

    public void Setup(TutorialSlideItem item) {
        this.titleLabel.text = Lang.Tran(item.title);
        this.descLabel.text = ReplaceFormatting(Lang.Tran(item.desc));
        // A faction-specific image takes priority over the default one; with neither, the
        // background stays as it was.
        UnityAsset asset = item.uiImageByFaction == null ? null : FactionUtils.Resolve(item.uiImageByFaction, null);
        var imageAsset = asset == null ? item.image : asset;
        if (imageAsset != null) {
            ResourceLoader.Instance.LoadInto(this.backgroundImage, imageAsset);
        }
    }

    /// <summary>
    /// E.g. "Tap *here* now" becomes "Tap [E9A30E]here[-] now", while a lone asterisk matches
    /// nothing and stays. The regex is built once and shared by all panels, and null or empty input
    /// gives an empty string.
    /// </summary>
    private string ReplaceFormatting(string str)
    {
        if (string.IsNullOrEmpty(str)) {
            return string.Empty;
        }
        string updatedString = str;
        if (emphasisRegex == null)
        {
            emphasisRegex = new Regex(emphasisPattern);
        }
        updatedString = emphasisRegex.Replace(str, this.emphasisReplacement);
        return updatedString;
    }
}

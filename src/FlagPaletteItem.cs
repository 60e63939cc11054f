/*
 * One cell of a flag palette. It shows either a colour swatch tinted on its sprite, or an emblem
 * or pattern image drawn in the flag's two current colours, and it keeps the id that the palette
 * compares against its selection.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class FlagPaletteItem : MonoBehaviour
{
	[SerializeField] UISprite sprite;
	[SerializeField] EmblemSymbol emblem;

	public ButtonSymbol Button;
	public string id { get; private set; }

	// Variables required to display the flag in the palette
	EmblemLayer emblemLayer;
	PatternLayer patternLayer;
	FlagColour patternColour1;
	FlagColour patternColour2;

	public void Setup(EmblemLayer emblem)
	{
		string id = emblem.id;
		this.name = id;
		this.id = id;
		if (emblem != null)
		{
			this.emblemLayer = emblem;
			this.SetupEmblem();
		}
	}

	public void Setup(PatternLayer pattern)
	{
		string id = pattern.id;
		this.name = id;
		this.id = id;
		if (this.emblem != null)
		{
			this.patternLayer = pattern;
			this.SetupEmblem();
		}
	}

	public void Setup(FlagColour colour)
	{
		string id = colour.id;
		this.name = id;
		this.id = id; 
		if (this.sprite != null)
		{
			this.sprite.color = CmsConverter.ParseColor(colour.colour);
		}
	}

	public void SetImageColours(FlagColour colour1, FlagColour colour2)
	{
		this.patternColour1 = colour1;
		this.patternColour2 = colour2;
		this.SetupEmblem();
	}

	private void SetupEmblem()
	{
		if (this.emblem != null)
		{
			EmblemSymbol symbol = this.emblem;
			// An emblem image takes precedence. The pattern image is used only when there is no
			// emblem image, and with neither the symbol receives null.
			UnityAsset image = this.emblemLayer == null? null : emblemLayer.image;
			if (image == null)
			{
				image = this.patternLayer == null? null : patternLayer.image;
			}
			symbol.Setup(image, this.patternColour1, this.patternColour2);
		}
	}
}

using UnityEngine;

/// <summary>
/// A sprite shown at the widget's size whatever its own proportions, by showing only part of it.
/// Center is the part of the sprite (0 to 1 in each direction) that matters and stays in view.
/// ApplyMask works out the shown part after a new sprite is set:
/// - Scale: the sprite covers the widget; what sticks out is cut off, centred on Center.
/// - Fit: the whole sprite fits inside the widget, nothing is cut off.
/// - ScaleToFit: Center, widened to the widget's proportions, covers the widget.
/// With ColoursAreRelativeUVs the widget colour carries the shown part (r, g its corner, b, a its
/// size) for shaders that read it.
/// </summary>
public class UIScalingSprite : UISprite
{
	public enum ScalingMode
	{
		Scale,
		Fit,
		ScaleToFit,
	}

	public ScalingMode Mode = ScalingMode.Scale;
	public Rect Center = new Rect(0f, 0f, 1f, 1f);
	public bool ColoursAreRelativeUVs;

	Rect shownPart = new Rect(0f, 0f, 1f, 1f);
	Vector2 drawnSize;

	/// <summary>
	/// The part of the sprite shown, 0 to 1 in each direction of the sprite.
	/// </summary>
	public Rect ShownPart
	{
		get { return shownPart; }
	}

	/// <summary>
	/// The size the shown part is drawn at inside the widget.
	/// </summary>
	public Vector2 DrawnSize
	{
		get { return drawnSize; }
	}

	public void ApplyMask()
	{
		float widgetWidth = Mathf.Max(1, width);
		float widgetHeight = Mathf.Max(1, height);
		UISpriteData sprite = GetAtlasSprite();
		if (sprite == null || sprite.width <= 0 || sprite.height <= 0) {
			shownPart = new Rect(0f, 0f, 1f, 1f);
			drawnSize = new Vector2(widgetWidth, widgetHeight);
		} else {
			float widgetAspect = widgetWidth / widgetHeight;
			switch (Mode) {
				case ScalingMode.Fit:
					shownPart = new Rect(0f, 0f, 1f, 1f);
					float spriteAspect = (float)sprite.width / sprite.height;
					drawnSize = spriteAspect > widgetAspect
						? new Vector2(widgetWidth, widgetWidth / spriteAspect)
						: new Vector2(widgetHeight * spriteAspect, widgetHeight);
					break;
				case ScalingMode.ScaleToFit:
					shownPart = Cover(sprite, Center, widgetAspect);
					drawnSize = new Vector2(widgetWidth, widgetHeight);
					break;
				default:
					shownPart = Cover(sprite, new Rect(0f, 0f, 1f, 1f), widgetAspect);
					drawnSize = new Vector2(widgetWidth, widgetHeight);
					break;
			}
		}
		if (ColoursAreRelativeUVs) {
			color = new Color(shownPart.x, shownPart.y, shownPart.width, shownPart.height);
		}
		MarkAsChanged();
	}

	/// <summary>
	/// The smallest part of the sprite with the widget's proportions that holds area, placed on
	/// Center's middle and kept inside the sprite (shrunk to fit when area is too large for it).
	/// </summary>
	Rect Cover(UISpriteData sprite, Rect area, float widgetAspect)
	{
		float w = area.width * sprite.width;
		float h = area.height * sprite.height;
		if (w / Mathf.Max(h, 0.0001f) > widgetAspect) {
			h = w / widgetAspect;
		} else {
			w = h * widgetAspect;
		}
		float scale = Mathf.Min(1f, Mathf.Min(sprite.width / w, sprite.height / h));
		float partWidth = w * scale / sprite.width;
		float partHeight = h * scale / sprite.height;
		float middleX = Center.x + Center.width * 0.5f;
		float middleY = Center.y + Center.height * 0.5f;
		float x = Mathf.Clamp(middleX - partWidth * 0.5f, 0f, 1f - partWidth);
		float y = Mathf.Clamp(middleY - partHeight * 0.5f, 0f, 1f - partHeight);
		return new Rect(x, y, partWidth, partHeight);
	}
}

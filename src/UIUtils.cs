/*
 * Static helpers for NGUI widgets. They anchor a widget's width to its parent, push a widget back
 * inside the screen, force anchor updates and add marker components. They also switch sprites to
 * and from a black-and-white shader. Grayscale takes one of three routes depending on the sprite;
 * UnsetGrayscale reverses the shader-swap routes, and CleanGrayscale deletes the per-sprite
 * atlases made by the third route, which it finds by GRAYSCALE_ATLAS_NAME.
 */
using System;
using System.Collections;
using com.torvinex.wolf.config;
using UnityEngine;

public static class UIUtils
{
  private const string GRAYSCALE_ATLAS_NAME = "FakeGrayscaleAtlas***";
  private static Texture2D blankTexture;
  
  public static void StretchWidgetWidth (Transform target)
  {
    UIWidget widget = target.GetComponent<UIWidget>();
    if (widget) {
      Transform parent = target.parent;
      widget.leftAnchor.target = parent;
      widget.leftAnchor.absolute = 0;
      widget.rightAnchor.target = parent;
      widget.rightAnchor.absolute = 0;
      // Clearing the top and bottom anchors leaves the height free while the width follows the
      // parent from edge to edge, re-evaluated on every update.
      widget.topAnchor.target = null;
      widget.bottomAnchor.target = null;
      widget.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
      widget.UpdateAnchors();
      widget.Invalidate(true);
    }
  }
  
  public static void StretchWidgetWidthHack (Transform target)
  {
    UIUtils.StretchWidgetWidth(target);
    UIWidget widget = target.GetComponent<UIWidget>();
    if (widget) {
      widget.StartCoroutine(UIUtils.DelayStretchWidget(widget));
    }
  }
  
  public static IEnumerator DelayStretchWidget (UIWidget widget)
  {
    yield return null;
    // Waits two frames before marking the widget changed and invalidating it again.
    yield return null;
    widget.MarkAsChanged();
    widget.Invalidate(true);
    yield break;
  }
  
  public static Vector3 ClampWithinScreen (Transform target, float padding = 0, bool includeInactive = true)
  {
    Vector3 adjust = Vector3.zero;
    UIPanel panel = UIPanel.Find(target);
    var widgetBounds = NGUIMath.CalculateRelativeWidgetBounds(panel.transform, target, includeInactive, true);
    // Bounds are compared against plus or minus half the root UI size less padding, which treats
    // the panel origin as the screen centre. With width 1000 and padding 10 the limit is 490, so a
    // left edge at -500 gives adjust.x = 10.
    float screenBounds = RootUI.Instance.Width * 0.5f - padding;
    float screenTop = RootUI.Instance.Height * 0.5f - padding;
    // The left and bottom edges are checked first, so a widget wider or taller than the limit is
    // aligned to those edges.
    if (widgetBounds.min.x < -screenBounds) {
      adjust.x = -screenBounds - widgetBounds.min.x;
    } else {
      if (widgetBounds.max.x > screenBounds) {
        adjust.x = screenBounds - widgetBounds.max.x;
      }
    }
    if (widgetBounds.min.y < -screenTop) {
      adjust.y = -screenTop - widgetBounds.min.y;
    } else {
      if (widgetBounds.max.y > screenTop) {
        adjust.y = screenTop - widgetBounds.max.y;
      }
    }
    if (adjust.x != 0 || adjust.y != 0) {
      target.localPosition += adjust;
    }
    return adjust;
  }
  
  public static void UpdateAllAnchors (GameObject gameObject)
  {
    UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
    for (int i = 0; i < widgets.Length; i++) {
      UIWidget rect = widgets[i];
      rect.UpdateAnchors();
    }
  }
  
  public static void MakeUISceneLoadPersisted (GameObject go)
  {
    if (!go.GetComponent<SAUISceneLoadPersisted>()) {
      go.AddComponent<SAUISceneLoadPersisted>();
    }
  }
  
  public static void MakeUIPassthrough (Collider c)
  {
    if (!c.GetComponent<SAUITouchHitPassThough>()) {
      c.gameObject.AddComponent<SAUITouchHitPassThough>();
    }
  }
  
  public static bool Grayscale (UISprite sprite)
  {
    AutoReleaseTextureSprite ats = sprite.GetComponent<AutoReleaseTextureSprite>();
    if (ats) {
      // Sprites with AutoReleaseTextureSprite only get their shader swapped.
      ats.SetShaderToCurrent(Shader.Find("BWShader (SoftClip)"));
      return true;
    }
    if (sprite.atlas) {
      UISpriteData sd = sprite.GetAtlasSprite();
      Texture sourceTexture = sprite.atlas.texture;
      if (sd != null && sourceTexture != null) {
        if (sourceTexture is RenderTexture) {
          // A RenderTexture atlas has the shader of its sprite material changed in place.
          sprite.atlas.spriteMaterial.shader = Shader.Find("BWShader (SoftClip)");
        } else {
          Material material = new Material(Shader.Find("BWShader (SoftClip)"));
          material.mainTexture = sourceTexture;
          // Otherwise a one-sprite atlas with the black-and-white material is built under the
          // sprite's transform. It is given the marker name so that CleanGrayscale can find it,
          // and the original sprite data is copied into it.
          UIAtlas result = AtlasUtils.CreateAtlasForTexture(sourceTexture, sd.name, material, sprite.transform);
          result.name = GRAYSCALE_ATLAS_NAME;
          UISpriteData fakeSd = result.GetSprite(sd.name);
          fakeSd.CopyFrom(sd);
          sprite.atlas = result;
        }
        return true;
      }
    }
    // Returns false when the sprite has no atlas, no atlas sprite data or no texture.
    return false;
  }
  
  public static void ReplaceMaterial (this UIAtlas atlas, Material material)
  {
    Texture mainTexture = atlas.texture;
    // The given material is copied, so the caller's material stays untouched and the atlas keeps
    // its own texture.
    atlas.spriteMaterial = new Material(material);
    atlas.spriteMaterial.mainTexture = mainTexture;
  }
  
  public static void ResetMaterial (UISprite sprite, Material newMaterial)
  {
    AutoReleaseTextureSprite ats = sprite.GetComponent<AutoReleaseTextureSprite>();
    if (ats) {
      ats.SetMaterialToCurrent(newMaterial);
    } else {
      if (sprite.atlas) {
        // The atlas is cloned before its material is replaced, so other sprites on the original
        // atlas keep their look.
        UIAtlas atlasClone = (UIAtlas)ResourceLoader.Instantiate(sprite.atlas);
        UIUtils.ReplaceMaterial(atlasClone, newMaterial);
        sprite.atlas = atlasClone;
      }
    }
  }
  
  public static void UnsetGrayscale (UISprite sprite)
  {
    if (sprite != null) {
      if (sprite.atlas) {
        UISpriteData sd = sprite.GetAtlasSprite();
        Texture sourceTexture = sprite.atlas.texture;
        if (sd != null && sourceTexture != null) {
          AutoReleaseTextureSprite ats = sprite.GetComponent<AutoReleaseTextureSprite>();
          if (ats) {
            ats.SetShaderToCurrent(Shader.Find("Unlit/Transparent Colored"));
          } else if (sourceTexture is RenderTexture) {
            sprite.atlas.spriteMaterial.shader = Shader.Find("Unlit/Transparent Colored");
          }
        }
      }
    }
  }
  
  public static void CleanGrayscale (UISprite sprite)
  {
    Transform spriteTransform = sprite.transform;
    // Walks the children from last to first. If the sprite still uses an atlas about to be
    // removed, its atlas is cleared first.
    for (int i = spriteTransform.childCount - 1; i >= 0; i--) {
      Transform child = spriteTransform.GetChild(i);
      if (child.name == GRAYSCALE_ATLAS_NAME) {
        if (sprite.atlas == child.GetComponent<UIAtlas>()) {
          sprite.atlas = null;
        }
        UnityEngine.Object.Destroy(child.gameObject);
      }
    }
  }
  
  public static Texture2D GetSharedBlankTexture ()
  {
    // Built once and cached in a static field; it is rebuilt only if the texture has been
    // destroyed.
    if (UIUtils.blankTexture == null) {
      UIUtils.blankTexture = new Texture2D(16, 16);
      Color32[] pixels = new Color32[256];
      // All 256 pixels of the 16 by 16 texture get alpha 0, so it draws fully transparent.
      Color32 clear = new Color32(1, 1, 1, 0);
      for (int i = pixels.Length - 1; i >= 0; i--) {
        pixels[i] = clear;
      }
      UIUtils.blankTexture.SetPixels32(pixels);
      UIUtils.blankTexture.Apply();
    }
    return UIUtils.blankTexture;
  }
  
  public static void DetectDrawCallCountAfterDelay (int maxCalls, float delaySeconds)
  {
  }
  
  public static void DetectDrawCallCount (int maxCalls)
  {
  }
}

using System.Collections;

/// <summary>
/// Login step that brings in the assets the first screens need: the home HUD and the hub dialog
/// from their bundles (when bundles are used), then loads them so the first scene opens without a
/// wait.
/// </summary>
public class AssetPreloadTask : LoadingTask
{
	protected override IEnumerable Load()
	{
		SetText(Lang.Tran("loading-assets", "Loading..."));

		var hudBundle = ResourceLoader.Instance.PreloadBySingleAssetId(c => c.uiConfig == null ? null : c.uiConfig.canvasHud_id);
		if (hudBundle != null) {
			yield return hudBundle;
		}
		AddProgress(0.4f);

		var hubBundle = ResourceLoader.Instance.PreloadBySingleAssetId(c => c.uiConfig == null ? null : c.uiConfig.hubDialog_id);
		if (hubBundle != null) {
			yield return hubBundle;
		}
		AddProgress(0.4f);

		var ui = Config.UIConfig;
		if (ui != null) {
			if (ui.canvasHud != null) {
				ResourceLoader.Instance.Load(ui.canvasHud);
			}
			if (ui.hubDialog != null) {
				ResourceLoader.Instance.Load(ui.hubDialog);
			}
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Login step that downloads and loads a set of asset bundles. Its weight is the number of bytes
/// still to download, so a bundle already cached costs nothing on the bar.
/// </summary>
public class BundleLoadingTask : LoadingTask
{
	public string[] BundleNames { get; private set; }

	public BundleLoadingTask()
	{
		BundleNames = new string[0];
	}

	public void SetBundleNames(IEnumerable<string> bundleNames)
	{
		BundleNames = bundleNames == null ? new string[0] : bundleNames.Distinct().ToArray();
	}

	public void ComputeTaskWeight()
	{
		TaskWeight = BundleLoader.GetSizeToDownload(BundleNames);
	}

	protected override IEnumerable Load()
	{
		if (BundleNames.Length == 0 || !BundleLoader.UseAssetBundles()) {
			yield break;
		}

		SetText(Lang.Tran("loading-bundles", "Downloading..."));
		string failure = null;
		yield return ResourceLoader.Instance.LoadBundlesAsync(BundleNames,
			(overall, bundle, message) => SetProgress(overall * 0.99f),
			error => failure = error);

		if (failure != null) {
			Logger.WarnCh("asset", "Bundle download failed: ", failure);
		}
	}
}

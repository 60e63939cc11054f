/*
 * Downloads, caches and loads Unity asset bundles listed in a description asset from Resources,
 * and hands out ResourceLink assets from them. A static dictionary of per-bundle AssetBundleStatus
 * objects is filled once by InitializeBundleStates and shared by every instance and the static
 * helpers. InitializeBundleStates must run first, since several members use that dictionary
 * without a null check. LoadBundles and LoadAutoDownloadBundles turn names into states, add direct
 * dependencies, and run LoadBundle for each as a nested coroutine, while LoadAsync and
 * LoadImmediate serve single assets. Each AssetBundleStatus runs its own retried WWW download,
 * raises Progress, Error and Loaded events, and keeps the bundle only for non-preload loads.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using torvinex;

public sealed class BundleLoader : MonoBehaviour
{
	public const string BUNDLE_EXTENSION = ".assetbundle";
	public const string SHARED_ASSETBUNDLE = "shared.assetbundle";
	public const string SHAREDLOD_ASSETBUNDLE = "shared-lod.assetbundle";
	public const string AUTOBOT_CANVAS_ASSETBUNDLE = "home_autobot-lod.assetbundle";
	public const string DECEPTICON_CANVAS_ASSETBUNDLE = "home_decepticon-lod.assetbundle";
	public const string ASSET_BUNDLE_VARIANT_LOW = "low";
	public const string ASSET_BUNDLE_VARIANT_HIGH = "high";
	public const string S3_ASSETS_ROOT = ("https://assets.example");
	/// <summary>
	/// 512 * 1024 * 1024 = 536,870,912 bytes, applied as the cache's disk limit in Awake.
	/// </summary>
	private const long MAX_CACHE_SIZE = 512L * 1024L * 1024L;
	
	/// <summary>
	/// Always queued by LoadAutoDownloadBundles ahead of the faction building bundles; names absent
	/// from the description are dropped later by GetBundleStates.
	/// </summary>
	public static string[] AUTO_DOWNLOAD_BUNDLE_NAMES = new string[6]{
		AUTOBOT_CANVAS_ASSETBUNDLE,
        DECEPTICON_CANVAS_ASSETBUNDLE,
		"spacebridge.assetbundle",
		"interiors.assetbundle",
		"alliance.assetbundle",
		"war.assetbundle"
	};

	private AssetBundlesDescription bundlesDescription;
	/// <summary>
	/// Loaded on first access; if Resources.Load finds nothing the field stays null and the load is
	/// retried on the next access.
	/// </summary>
	private AssetBundlesDescription BundlesDescription
	{
		get
		{
			if( bundlesDescription == null )
				bundlesDescription = LoadAssetBundlesDescription();
			return bundlesDescription;
		}
	}

	void Awake () 
	{
		// Fix for new AssetBundle Caching - we now require a specified maximum size
		Caching.maximumAvailableDiskSpace = MAX_CACHE_SIZE;
	}

	/// <summary>
	/// Returns false when asset bundles are turned off in config, without touching the description.
	/// </summary>
	public bool IsInAssetBundle( string assetId )
	{
		bool result = false;
		if( UseAssetBundles() )
		{
			result = BundlesDescription.IsInAssetBundle( assetId );
		}
		return result;
	}

	/// <summary>
	/// Returns null when bundles are turned off; GetBestMatchBundleStatus and LoadAsync accept that
	/// null.
	/// </summary>
	public string[] GetAssetBundleNames( string assetId )
	{
		string[] bundleNames = null;
		if( UseAssetBundles() )
		{
			bundleNames = BundlesDescription.GetAssetBundleNames( assetId );
		}
		return bundleNames;
	}

	/// <summary>
	/// Picks the first candidate, in description order, that currently holds a loaded bundle, or
	/// null if none does.
	/// </summary>
	public AssetBundleStatus GetLoadedAssetBundleStatus( string assetId )
	{
		AssetBundleStatus bundleState = null;
		if( UseAssetBundles() )
		{
			string[] bundleNames = BundlesDescription.GetAssetBundleNames( assetId );
			foreach ( string bundleName in bundleNames )
			{
				AssetBundleStatus candidate;
				if( bundleStates.TryGetValue( bundleName, out candidate ) && candidate.IsLoaded )
				{
					bundleState = candidate;
					break;
				}
			}
		}
		return bundleState;
	}

	public static AssetBundlesDescription LoadAssetBundlesDescription()
	{
		return Resources.Load<AssetBundlesDescription>("AssetBundlesDescription");
	}

	/// <summary>
	/// Static and keyed by bundle name; a duplicate name in the description would make Add throw.
	/// </summary>
	private static Dictionary<string, AssetBundleStatus> bundleStates;
	/// <summary>
	/// Fills the dictionary only once; later calls do nothing. After filling, it checks disk space
	/// for all bundles, which can raise an error incident.
	/// </summary>
	public void InitializeBundleStates()
	{
		if( bundleStates == null )
		{
			bundleStates = new Dictionary<string, AssetBundleStatus>();
			foreach( AssetBundlesDescription.Bundle bundle in BundlesDescription.Bundles )
			{
				bundleStates.Add( bundle.Name, new AssetBundleStatus( bundle ) );
			}

			CheckForDiskSpace( new List<string>( bundleStates.Keys ) );
		}
	}

	private void CheckForDiskSpace( List<string> bundleNames )
	{
		// Counts only uncached bundles plus their direct dependencies, so a fully cached set gives
		// 0.
		long TotalSize = GetSizeToDownload(bundleNames);
		long AvailableFreeSpace = AvailableDiskSpace.GetAvailableDiskSpaceBytes();

		// Quick check of space available vs required (download + asset extraction + other fudge factor)
		TotalSize *= 2;
		Logger.InfoCh("asset", "TotalSize to use: " + TotalSize);
		Logger.InfoCh("asset", "AvailableFreeSpace: " + AvailableFreeSpace);

		// Example: 300 MB still to download becomes 600 MB required; with 600 MB or less free, the
		// >= comparison raises the incident.
		if ( TotalSize >= AvailableFreeSpace )
		{
			string tip = Lang.Tran("asset-bundle-not-enough-space", "Not enough disk space to install.");
			ErrorIncident incident = new ErrorIncident(82, tip, "Not enough disk space to install Asset Bundles.");
			App.Instance.Errors.Throw(incident);
		}
	}

	/// <summary>
	/// Keeps bundles flagged for preload whose name fits the current LOD; needs
	/// InitializeBundleStates to have run.
	/// </summary>
	public static IEnumerable<string> GetPreloadBundleNames()
	{
		return
		from bs in bundleStates.Values
		where bs.ShouldPreload && bs.IsMatchingLod()
		select bs.Name;
	}

	public static bool AreRequiredStartupBundlesCached()
	{
		if( UseAssetBundles() )
		{
			var preloadBundleNames = GetPreloadBundleNames();
			var states = GetBundleStates( preloadBundleNames );
			// All returns true for an empty sequence, so with no preload bundles this reports true
			// while bundles are enabled.
			return states.All( bs => bs.IsCached() );
		}
		return false;
	}

	public static bool UseAssetBundles()
	{
		return AppConfig.ASSET_BUNDLES;
	}

	/// <summary>
	/// Does nothing unless bundles are enabled and the device setting allows background preloading.
	/// </summary>
	public IEnumerator LoadAutoDownloadBundles(System.Action<float> onProgress, System.Action<string> onError)
	{
		if( UseAssetBundles() && DeviceSettings.BackgroundPreloadBundles )
		{
			System.Action<float, float, string> onLoadProgress = null;
			if( onProgress != null )
			{
				// Forwards only the overall progress; per-bundle progress and the bundle name are
				// dropped.
				onLoadProgress = delegate(float totalProgress, float bundleProgress, string message) {
					onProgress( totalProgress );
				};
			}

			List<string> bundleNames = AUTO_DOWNLOAD_BUNDLE_NAMES.ToList();

			if (Session.HasProfile)
			{
				UserProfile profile = Session.Instance.Profile;
				// The first two faction configs are the default; a player with a faction replaces
				// them with that faction and its rival.
				var factions = Config.Shared.factionConfigs.Take(2).ToArray();
				if (profile.Faction.Faction != null)
				{
					factions[0] = profile.Faction.Faction;
					factions[1] = profile.Faction.Faction.rivalFaction;
				}
				// Example: castle level 3 gives levels 1 to 5, and for each faction a name like
				// "building-<id>-1.assetbundle"; only names present in bundleStates are added.
				int maxCastleLevel = profile.CastleLevel + 2;
				for (int i = 1; i <= maxCastleLevel; ++i)
				{
					foreach (FactionConfig faction in factions)
					{
						string bundleName = "building-" + faction.id + "-" + i + ".assetbundle";
						if (bundleStates.ContainsKey(bundleName))
							bundleNames.Add(bundleName);
					}
				}
			}

			// Runs as a preload, so bundles already cached are skipped and the rest only fill the
			// cache.
			yield return StartCoroutine(LoadBundles( 
				bundleNames, 
				onLoadProgress,
				onError,
				preload: true ));
		}
	}

	/// <summary>
	/// Each bundle's share of the progress is its size over the total. Example: sizes 30 and 70
	/// report 0 to 0.3 during the first and 0.3 to 1.0 during the second.
	/// </summary>
	public IEnumerator LoadBundles( IEnumerable<string> bundleNames, System.Action<float, float, string> onProgress = null, System.Action<string> onError = null, bool preload = false )
	{
		if( !UseAssetBundles() )
			yield break;

		// Direct dependencies come first in this list, so they load before the bundles that need
		// them.
		var loadBundleStates = AddBundleDependencies( GetBundleStates(bundleNames) ).ToList();
		long totalSize = CalculateTotalSize( loadBundleStates );

		float baseProgress = 0.0f;
		for( int i = 0; i < loadBundleStates.Count; i++ )
		{
			AssetBundleStatus bundleState = loadBundleStates[ i ];

			System.Action<float> onBundleProgress = null;
			float bundleProportion = (float)bundleState.BundleSize / (float)totalSize;
			if( onProgress != null )
			{
				onBundleProgress = delegate(float bundleProgress) {
					float portionComplete = bundleProportion * bundleProgress;
					// The delegate captures baseProgress as a variable and reads it when called,
					// which during this bundle's load is the sum of the earlier shares.
					onProgress( baseProgress + portionComplete, bundleProgress, bundleState.Name );
				};
			}

			yield return StartCoroutine(LoadBundle( bundleState.Name, onBundleProgress, onError, preload ));

			baseProgress += bundleProportion;
		}
	}

	/// <summary>
	/// Unknown names, or a dictionary not yet built, yield no entries rather than null elements;
	/// evaluation is deferred until enumeration.
	/// </summary>
	public static IEnumerable<AssetBundleStatus> GetBundleStates( IEnumerable<string> bundleNames )
	{
		return bundleNames
			.Select( bn => {
				AssetBundleStatus bs = null;
				if( bundleStates != null )
					bundleStates.TryGetValue( bn, out bs );
				return bs;
			} )
			.Where( bs => bs != null );
	}

	/// <summary>
	/// Unlike GetSizeToDownload, this adds no dependencies and counts cached bundles too.
	/// </summary>
	public static long GetTotalSize( IEnumerable<string> bundleNames )
	{
		return CalculateTotalSize( GetBundleStates(bundleNames) );
	}

	public static long GetSizeToDownload( IEnumerable<string> bundleNames )
	{
		return CalculateTotalSize( AddBundleDependencies( GetBundleStates(bundleNames) ).Where( bs => !bs.IsCached() ) );
	}

	public static IEnumerable<AssetBundleStatus> AddBundleDependencies( IEnumerable<AssetBundleStatus> loadBundleStates )
	{
		// Concat puts dependencies before the requested states and Distinct keeps the first
		// occurrence, so a bundle both requested and depended on stays at its dependency position;
		// dependencies of dependencies are not added.
		return loadBundleStates.SelectMany( lbs => GetBundleStates(lbs.DependencyBundleNames) ).Concat( loadBundleStates ).Distinct();
	}

	public static long CalculateTotalSize( IEnumerable<AssetBundleStatus> loadBundleStates )
	{
		long totalSize = 0;
		foreach( AssetBundleStatus bundleState in loadBundleStates )
		{
			totalSize += bundleState.BundleSize;
		}
		return totalSize;
	}

	/// <summary>
	/// Defaults to the fatal error handler, unlike LoadAsync's warning. Handlers are attached only
	/// while this load runs and removed afterwards, so they do not collect on the shared state.
	/// </summary>
	IEnumerator LoadBundle( string bundleName, System.Action<float> onProgress = null, System.Action<string> onError = null, bool preload = false )
	{
		if( onError == null )
			onError = LogFatalBundleError;

		if ( !string.IsNullOrEmpty(bundleName) )
		{
			// check enough disk space exists for this Asset Bundle
			List<string> BundleNamesToCheck = new List<string>();
			BundleNamesToCheck.Add(bundleName);
			// Can raise the disk-space incident before any download starts.
			CheckForDiskSpace(BundleNamesToCheck);

			AssetBundleStatus bundleState = null;
			bundleStates.TryGetValue( bundleName, out bundleState );
			if( bundleState != null )
			{
				if( !bundleState.IsLoaded )
				{
					if( onProgress != null )
						bundleState.Progress += onProgress;
					bundleState.Error += onError;

					yield return StartCoroutine(bundleState.LoadOrWaitLoad( preload ) );

					if( onProgress != null )
						bundleState.Progress -= onProgress;
					bundleState.Error -= onError;
				}
				
				// A preload fills only the cache and never sets AssetBundle, so a preloaded bundle
				// counts as done once it is cached.
				if( !bundleState.IsLoaded && !( preload && bundleState.IsCached() ) )
				{
					onError( "Bundle " + bundleName + " not downloaded" );
				}
			}
			else
			{
				// An unknown name is reported through onError, not thrown.
				onError( "No such bundle: " + bundleName );
			}
		}
	}

	/// <summary>
	/// The application must have specified this bundle for preload or on-demand load 
	/// and waited for the bundle before the asset is used.
	/// </summary>
	public Object LoadImmediate( string assetId )
	{
		// Only candidates holding a loaded bundle are returned here, so nothing is downloaded; the
		// result is the ResourceLink stored under the asset id.
		AssetBundleStatus bundleState = GetLoadedAssetBundleStatus( assetId );

		Object asset = null;
		if( bundleState != null )
		{
			if( bundleState.IsLoaded )
			{				
				asset = bundleState.AssetBundle.LoadAsset<ResourceLink>( assetId );
			}
			else
			{
				string ResPath = ResourceLoader.TryGetResPath(assetId);
				Logger.ErrorCh("asset", 81,
					"Bundle " + bundleState.Name + " was not loaded, but it is now required for " + assetId + " " + ResPath);
			}
		}
		else
		{
			Logger.ErrorCh("asset", 31,
				"Can't find bundle for " + assetId);
		}
		return asset;
	}

	/// <summary>
	/// Non-fatal; LoadAsync uses it by default and Load uses it for each failed attempt.
	/// </summary>
	private static void LogBundleError(string errorMessage)
	{
		Logger.Warn(26, errorMessage);
	}

	/// <summary>
	/// Raises an error incident through the app; LoadBundle's default and the result of Load
	/// exhausting its retries.
	/// </summary>
	private static void LogFatalBundleError(string errorMessage)
	{
		App.Instance.Errors.Throw(new ErrorIncident(
			31,
			Lang.Tran("bundle-failed", "Failed to download required assets"),
			errorMessage
			));
	}

	/// <summary>
	/// Two passes: a loaded candidate anywhere in the list wins; otherwise the first candidate
	/// fitting the current LOD. Example: ["x.low", "x.high"], neither loaded, GeneralLOD High gives
	/// "x.high". Returns null if nothing matches.
	/// </summary>
	public AssetBundleStatus GetBestMatchBundleStatus(string[] bundleNames)
	{
		if (bundleNames != null)
		{
			// Look for loaded bundle
			for (int i = 0; i < bundleNames.Length; ++i)
			{
				AssetBundleStatus bundleState = null;
				bundleStates.TryGetValue(bundleNames[i], out bundleState);
				if (bundleState != null && bundleState.IsLoaded)
				{
					return bundleState;
				}
			}
			// Next look for a matching LOD
			for (int i = 0; i < bundleNames.Length; ++i)
			{
				AssetBundleStatus bundleState = null;
				bundleStates.TryGetValue(bundleNames[i], out bundleState);
				if (bundleState != null && bundleState.IsMatchingLod())
				{
					return bundleState;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// onLoad is called only on success; every failure goes to onError instead.
	/// </summary>
	public IEnumerator LoadAsync(string assetId, System.Action<ResourceLink> onLoad, System.Action<float> onProgress = null, System.Action<string> onError = null)
	{
		if( onError == null )
		{
			onError = LogBundleError;
		}
		string[] bundleNames = GetAssetBundleNames(assetId);
		AssetBundleStatus bundleState = GetBestMatchBundleStatus(bundleNames);
		if( bundleState != null )
		{
			if( !bundleState.IsLoaded )
			{
				if( onProgress != null )
					bundleState.Progress += onProgress;
				bundleState.Error += onError;
				// Loads without preload, so a preload already running for this bundle is switched
				// to a full load.
				yield return StartCoroutine(bundleState.LoadOrWaitLoad());
				if( onProgress != null )
					bundleState.Progress -= onProgress;
				bundleState.Error -= onError;
			}
			if( bundleState.IsLoaded )
			{				
				ResourceLink link = bundleState.AssetBundle.LoadAsset<ResourceLink>( assetId );
				onLoad( link );
			}
			else
			{
				onError( "Bundle " + bundleState.Name + " not downloaded" );
			}
		}
		else
		{
			onError( "No such bundle for " + assetId + (bundleNames != null ? " candidates: " + string.Join(",", bundleNames) : " NO CANDIDATES") );
		}
	}

	/// <summary>
	/// Wraps one description entry; IsLoaded is derived from the AssetBundle property, which is set
	/// only by a successful non-preload load.
	/// </summary>
	public class AssetBundleStatus
	{
		/// <summary>
		/// Raised on success even for a preload, before that bundle is unloaded again.
		/// </summary>
		public event System.Action<AssetBundle> Loaded;
		public event System.Action<float> Progress;
		public event System.Action<string> Error;

		public string Name { get { return description.Name; } }
		public long BundleSize { get { return description.BundleSize; } }
		public AssetBundle AssetBundle { get; private set; }
		public bool ShouldPreload { get { return description.Preload; } }
		public bool IsLoading { get; private set; }
		public string[] DependencyBundleNames { get { return description.BundleDependencies; } }

		private AssetBundlesDescription.Bundle description;
		public bool IsPreload;
		private WWW www;

		internal AssetBundleStatus( AssetBundlesDescription.Bundle description )
		{
			this.description = description;
		}

		public bool IsCached()
		{
			Hash128 assetBundleHash = Hash128.Parse(description.UnityHash);
			return Caching.IsVersionCached(GetAssetBundleUrl(Name), assetBundleHash);
		}

		/// <summary>
		/// Names ending in ".assetbundle" fit any LOD; otherwise a ".high" suffix means High and
		/// any other suffix Low. Example: "x.low" matches only when GeneralLOD is Low.
		/// </summary>
		public bool IsMatchingLod()
		{
 			if (Name.EndsWith(BUNDLE_EXTENSION))
				return true;
			ELODLevel bundleLod = (Name.EndsWith("." + ASSET_BUNDLE_VARIANT_HIGH)) ? ELODLevel.High : ELODLevel.Low;
			return (WolfDevice.GeneralLOD == bundleLod);
		}

		internal string GetAssetBundleUrl(string assetBundleName)
		{
			string platformName = AssetBundleUtility.GetPlatformName();
			// The path holds the hash and CRC, so each bundle version has its own URL and cache
			// entry.
			return string.Format(S3_ASSETS_ROOT + "/AssetBundles/{0}/{1}/{2}-{3}/{4}",
				"ptr",
				platformName,
				description.UnityHash, description.UnityCrc,
				assetBundleName);
		}

		/// <summary>
		/// A preload of a cached bundle returns at once without setting IsLoading. Otherwise up to
		/// 10 attempts run; each failure raises Error, and after the last a fatal error follows.
		/// </summary>
		internal IEnumerator Load( bool preload )
		{
			string url = GetAssetBundleUrl( Name );

			Logger.InfoCh("asset", ((IsCached()) ? "Loading asset bundle " + Name + " from cache" : "Downloading asset bundle " + Name + " from " + url));
			Hash128 bundleHash = Hash128.Parse(description.UnityHash);
			bool isCached = Caching.IsVersionCached( url, bundleHash );
			if ( preload && isCached ) 
				yield break;

			IsLoading = true;
			IsPreload = preload;
			// Set once before the retry loop, so prf_timing covers all attempts so far.
			System.DateTime startTime = System.DateTime.Now;
			var trackingParameters = new Dictionary<string,string>()
			{
				{ "prf_asset_type", Name },
				{ "prf_asset_precached", isCached.ToString() },
				{ "prf_asset_size", description.BundleSize.ToString() },
			};

			// Try 10 times
			int attempts = 0;
			bool success = false;
			while( attempts < 10 && !success ) 
			{
				attempts++;
				Analytics.TrackEvent("assetbundle.start", trackingParameters);
				// Load from the cache, or download and put into the cache.
				www = WWW.LoadFromCacheOrDownload( url, bundleHash, description.UnityCrc );

				// Preloads download at low thread priority so they compete less with foreground
				// loads.
				www.threadPriority = (!preload) ? ThreadPriority.Normal : ThreadPriority.Low;

				// Polls every 0.1 seconds, passing WWW progress to Progress subscribers until done
				// or failed.
				while( www != null && !www.isDone && string.IsNullOrEmpty(www.error) )  
				{
					if( Progress != null )
						Progress( www.progress );
					yield return new WaitForSeconds(0.1f);
				}
				System.TimeSpan time = System.DateTime.Now - startTime;
				trackingParameters["prf_timing"] = time.TotalSeconds.ToString("N3");

				if( www == null )
				{
					trackingParameters["prf_asset_error"] = "www-is-null";
					Analytics.TrackEvent("assetbundle.incomplete", trackingParameters);

					LogBundleError( "Error downloading asset bundle " + Name + " from " + url );
					if( Error != null )
						Error( "Loading " + Name + ": Failed to initialize download" );
				}
				else if( !string.IsNullOrEmpty( www.error ) )
				{
					trackingParameters["prf_asset_error"] = www.error;
					Analytics.TrackEvent("assetbundle.incomplete", trackingParameters);

					LogBundleError( "Error downloading asset bundle " + Name + " from " + url + ": " + www.error );
					if( Error != null )
						Error( "Loading " + Name + ": " + www.error );
				}
				else
				{
					success = true;
					if( Loaded != null )
						Loaded( www.assetBundle );

					// The application wants to keep a reference to the asset bundle for reuse throughout the app
					if( !IsPreload )
						this.AssetBundle = www.assetBundle;
					// A preload only fills the cache, so the bundle is unloaded again
					else
						www.assetBundle.Unload( false );

					Analytics.TrackEvent("assetbundle.end", trackingParameters);
				}

				Logger.InfoCh("asset", "Finished loading asset bundle " + Name);
				www = null;
			}

			if( !success )
			{
				LogFatalBundleError( "Failed downloading asset bundle " + Name + " from " + url + " after " + attempts + " attempts");
			}

			IsLoading = false;
		}

		/// <summary>
		/// Waits a frame at a time; for a preload IsLoaded never turns true, so only IsLoading
		/// turning false ends the wait.
		/// </summary>
		public IEnumerator AwaitLoad()
		{
			while( IsLoading && !IsLoaded )
			{
				yield return null;
			}
		}

		/// <summary>
		/// Returns the coroutine instead of yielding it, so a second caller waits on the running
		/// load rather than starting another. Clearing IsPreload here makes Load keep the bundle
		/// when it succeeds.
		/// </summary>
		public IEnumerator LoadOrWaitLoad( bool preload = false )
		{
			if( IsLoading )
			{
				// We can convert a preload into a non-preload, but not the other direction
				if( !preload && IsPreload )
				{
					Logger.InfoCh( "asset", "Switched bundle load mode to non-preload for " + Name );
					this.www.threadPriority = ThreadPriority.Normal;
					IsPreload = false;
				}
				return AwaitLoad();
			}
			else
			{
				return Load( preload );
			}
		}

		public bool IsLoaded { get { return AssetBundle != null; } }

		/// <summary>
		/// Unload(true) also destroys objects loaded from the bundle; IsLoaded turns false
		/// afterwards.
		/// </summary>
		public void Unload()
		{
			if( this.AssetBundle != null )
			{
				this.AssetBundle.Unload( true );
				this.AssetBundle = null;
				Logger.InfoCh( "asset", "Unloaded asset bundle " + Name );
			}
		}
	}
}

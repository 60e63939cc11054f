/*
 * Holds the serialized list of asset bundles and, on enable, builds a lookup from each asset GUID
 * to the bundles that list it. Queries go through that lookup: IsInAssetBundle checks membership
 * and GetAssetBundleNames returns the names of the bundles found. The lookup is rebuilt only in
 * OnEnable, so bundles passed to AddBundle afterwards do not show up in queries until it runs
 * again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using UnityEngine;

public class AssetBundlesDescription : ScriptableObject
{
    [SerializeField]
    private List<Bundle> bundles;

    private Dictionary<string, List<Bundle>> assetGuidsToDescription;

    public List<Bundle> Bundles
    {
        get
        {
            return this.bundles;
        }
    }

    public AssetBundlesDescription()
    {
    }

    /// <summary>
    /// Bundles with a null AssetGuids array are skipped, and a null bundle list leaves the lookup
    /// empty rather than null, so queries after enabling do not hit a null dictionary.
    /// </summary>
    private void OnEnable()
    {
        this.assetGuidsToDescription = new Dictionary<string, List<Bundle>>();
        if (this.bundles != null)
        {
            foreach (Bundle current in this.bundles)
            {
                if (current.AssetGuids != null)
                {
                    string[] assetGuids = current.AssetGuids;
                    for (int i = 0; i < assetGuids.Length; i++)
                    {
                        string key = assetGuids[i];
                        this.assetGuidsToDescription.Ensure(key).Add(current);
                    }
                }
            }
        }
    }

    public bool IsInAssetBundle(string assetGuid)
    {
        return this.assetGuidsToDescription.ContainsKey(assetGuid);
    }

    /// <summary>
    /// Returns null when the GUID is unknown; otherwise the bundle names, in the order the bundles
    /// appear in the serialized list.
    /// </summary>
    public string[] GetAssetBundleNames(string assetGuid)
    {
        List<Bundle> source;
        this.assetGuidsToDescription.TryGetValue(assetGuid, out source);
        return (source == null) ? null : source.Select((Bundle abd) => abd.Name).ToArray<string>();
    }

    public void AddBundle(Bundle assetBundleDescription)
    {
        if (this.bundles == null)
        {
            this.bundles = new List<Bundle>();
        }
        this.bundles.Add(assetBundleDescription);
    }

    [Serializable]
    public class Bundle
    {
        [SerializeField]
        public string Name;

        [SerializeField]
        public long BundleSize;

        [SerializeField]
        public string[] AssetGuids;

        [SerializeField]
        public string[] BundleDependencies;

        [SerializeField]
        public bool Preload;

        [SerializeField]
        public string UnityHash;

        [SerializeField]
        public uint UnityCrc;

        public Bundle()
        {
        }
    }
}

/*
 * Lets the player place upgrade sparks into a fixed row of holder slots from a grid of entries,
 * each showing how many copies of its spark are still unplaced. SetUp must run first: it loads
 * availability, creates NumSparkSlots empty holders and wires their change events to a refresh.
 * RefreshSparkGrid keeps both sides in step: it counts owned sparks and subtracts those sitting in
 * holders. It then updates, destroys or creates grid entries to match and reports the placed
 * sparks through OnSparkChanged. A click or SelectSpark fills the first empty holder, and
 * OnUpgradeComplete reloads availability and empties every holder.
 */
using Torvinex.Core;
using Torvinex.Logging;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;
using System.Linq;
using System;

/// <summary>
/// Receives one entry per filled holder, in holder order.
/// </summary>
public delegate void SparkSelectDelegate( List<TroopUpgradePath> selected );

public class TechniqueUpgradeSparkSelect : MonoBehaviour
{
    public SparkSelectDelegate OnSparkChanged;

    public TechniqueUpgradeSparkHolder holderPrefab;
    public TechniqueUpgradeDraggableSpark sparkPrefab;

    public SAUIGrid holderGrid;
    public UIGrid sparkGrid;
    public UIScrollView SparkScrollView;

    /// <summary>
    /// Holds one entry per spark chunk owned, so a path repeats once per copy. RefreshSparkGrid
    /// reads it without a null check, so SetUp must load it before any refresh.
    /// </summary>
    private List<TroopUpgradePath> sparkAvailable;

    public System.Action OnConfirm;

    /// <summary>
    /// Set while OnUpgradeComplete empties the holders, so each holder's change event skips its own
    /// refresh and a single refresh follows instead.
    /// </summary>
    private bool ignoreChanges;

    public int NumSparkSlots = 5;
    /// <summary>
    /// After a refresh this holds at most one live entry per distinct spark path.
    /// </summary>
    private List<TechniqueUpgradeDraggableSpark> dragSparks = new List<TechniqueUpgradeDraggableSpark>();

    private List<TechniqueUpgradeSparkHolder> holders = new List<TechniqueUpgradeSparkHolder>();

    void Start ()
    {
    }

    public void OnDestroy() 
    {
    }

    public void SetUp()
    {
        if( sparkAvailable == null )
        {
            sparkAvailable = GetAllSparkAvailable();
        }

        // The nulls only set how many holders Populate creates; each holder starts with no spark.
        List<TroopUpgradePath> emptyList = new List<TroopUpgradePath>();
        for( int i = 0; i < NumSparkSlots; i++ )
        {
            emptyList.Add( null );
        }

        int count = 0;
        if( holderGrid != null )
        {
            holderGrid.Populate(holderPrefab, emptyList, ( TechniqueUpgradeSparkHolder holder, TroopUpgradePath mat ) =>
            {
                // count is incremented after the name is built, so names start at Holder 0 while
                // the position and highlight key start at 1.
                holder.name = "Holder " + count++;
                holder.transform.localPosition = new Vector3(count, count, 0);

                holder.OnSparkChanged += OnSparkSelectionChanged;
                
                var highlight = holder.GetComponent<ActionHighlightUi>();
                if( highlight != null )
                {
                    highlight.SetHighlightKey("technique-upgrade-" + count);
                }
            }, holders );
        }

        RefreshSparkGrid();
    }

    private void OnSparkSelectionChanged()
    {
        if( !ignoreChanges )
        {
            RefreshSparkGrid();
        }
    }

    public void OnUpgradeComplete()
    {
        sparkAvailable = GetAllSparkAvailable();

        ignoreChanges = true;

        foreach( TechniqueUpgradeSparkHolder holder in holders )
        {
            holder.Spark = null;
        }

        ignoreChanges = false;

        RefreshSparkGrid();
    }

    private void RefreshSparkGrid()
    {
        List<TroopUpgradePath> selected = new List<TroopUpgradePath>();

        Dictionary<TroopUpgradePath, int> available = new Dictionary<TroopUpgradePath, int>();

        // The tally counts copies per path, so three chunks of one path give 3.
        foreach( TroopUpgradePath spark in sparkAvailable )
        {
            if( spark != null )
            {
                if( available.ContainsKey( spark ) )
                {
                    available[spark]++;
                }
                else
                {
                    available[spark] = 1;
                }
            }
        }

        if( holders != null )
        {
            foreach( TechniqueUpgradeSparkHolder holder in holders )
            {
                if( holder != null )
                {
                    TroopUpgradePath spark = holder.Spark;

                    if( spark != null )
                    {
                        // Each placed spark lowers its path's remaining count: 3 owned with 2
                        // placed leaves 1.
                        if( available.ContainsKey( spark ) )
                        {
                            available[spark]--;
                        }

                        selected.Add( spark );
                    }
                }
            }
        }
        
        List<TechniqueUpgradeDraggableSpark> outOfDate = new List<TechniqueUpgradeDraggableSpark>();

        if( dragSparks != null )
        {
            foreach( TechniqueUpgradeDraggableSpark dragSpark in dragSparks )
            {
                if( dragSpark != null )
                {
                    var sparkType = dragSpark.Spark;

                    if( sparkType != null )
                    {
                        // An existing entry with copies left gets the new quantity, and its path
                        // leaves the tally so no second entry is made. An entry with none left is
                        // collected for destruction.
                        if( available.ContainsKey( sparkType ) && available[sparkType] > 0 )
                        {
                            dragSpark.SetQuantity( available[sparkType] );
                            available.Remove( sparkType );
                        }
                        else
                        {
                            outOfDate.Add( dragSpark );
                        }
                    }
                }
            }

            // Entries are removed after the loop because dragSparks cannot change while it is
            // being enumerated.
            foreach( var sparkUi in outOfDate )
            {
                if( sparkUi != null )
                {
                    if( dragSparks.Contains( sparkUi ) )
                    {
                        dragSparks.Remove( sparkUi );
                    }

                    GameObject.Destroy( sparkUi.gameObject );
                }
            }
        }

        int count = 0;
        if( sparkGrid != null )
        {
            if( dragSparks == null )
            {
                dragSparks = new List<TechniqueUpgradeDraggableSpark>();
            }

            // Only paths with no surviving entry are left in the tally, so each one gets a new
            // grid entry.
            foreach( var pair in available )
            {
                if( pair.Value > 0 )
                {
                    var go = NGUITools.AddChild( sparkGrid.gameObject, sparkPrefab.gameObject );
                    var sparkUi = go.GetComponent<TechniqueUpgradeDraggableSpark>();
                    sparkUi.ParentScrollView = SparkScrollView;

                    dragSparks.Add( sparkUi );

                    sparkUi.transform.localPosition = new Vector3( count, count, 0 );

                    sparkUi.Spark = pair.Key;
                    sparkUi.SetQuantity( pair.Value );

                    var highlight = go.GetComponent<ActionHighlightUi>();
                    if( highlight != null )
                    {
                        highlight.SetHighlightKey("technique-upgrade-spark-" + count);
                    }

                    var button = go.GetComponent<ButtonSymbol>();
                    if( button != null )
                    {
                        // The lambda captures this entry, so a click places that entry's own path.
                        button.ResetOnClick((ButtonSymbol click) =>
                        {
                            SparkClicked( sparkUi );
                        });
                    }
                }
            }

            // Makes NGUI lay out the grid again after entries were added or destroyed.
            sparkGrid.repositionNow = true;
        }

        if( OnSparkChanged != null )
        {
            OnSparkChanged( selected );
        }
    }

    private void SparkClicked( TechniqueUpgradeDraggableSpark sparkUi )
    {
        if( sparkUi != null )
        {
            var spark = sparkUi.Spark;

            if( spark != null )
            {
                // Only the first empty holder is filled. When every holder is full the click
                // places nothing, but the grid still refreshes.
                foreach( TechniqueUpgradeSparkHolder holder in holders )
                {
                    if( holder.Spark == null )
                    {
                        holder.Spark = spark;
                        break;
                    }
                }
            }
        }

        RefreshSparkGrid();
    }

    /// <summary>
    /// Applies the same placement rule as a click, for callers that hold a path rather than a grid
    /// entry.
    /// </summary>
    public void SelectSpark( TroopUpgradePath spark )
    {
        if( spark != null )
        {
            foreach( TechniqueUpgradeSparkHolder holder in holders )
            {
                if( holder.Spark == null )
                {
                    holder.Spark = spark;
                    break;
                }
            }
        }

        RefreshSparkGrid();
    }

    /// <summary>
    /// Returns the internal list itself, not a copy.
    /// </summary>
    public List<TechniqueUpgradeSparkHolder> GetHolders()
    {
        return holders;
    }

    /// <summary>
    /// Adds each unlocked troop's path once per spark chunk at its level, so 4 chunks give four
    /// identical entries. Troops with no upgrade path or no level data add nothing.
    /// </summary>
    private List<TroopUpgradePath> GetAllSparkAvailable() 
    {
        var allSpark = new List<TroopUpgradePath>();

        var troops = Session.Instance.Profile.Troops.GetTroopsUnlocked();
        if( troops != null )
        {
            foreach( TroopTemplate troop in troops )
            {
                if( troop != null && troop.troopUpgradePath != null )
                {
                    var troopLevel = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(troop.id, true, true);
                    if( troopLevel != null )
                    {
                        var totalSparkChunks = troopLevel.sparkChunkCount;

                        for( int i = 0; i < totalSparkChunks; i++ )
                        {
                            allSpark.Add( troop.troopUpgradePath );
                        }
                    }
                }
            }
        }

        return allSpark;
    }
}

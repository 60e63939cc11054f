/*
 * Builds a sectioned Kingdom League leaderboard with one section per reward tier. Populate groups
 * the progress entries into reward buckets using the post stage's successful rewards. It turns
 * those buckets into per-section lists and hands them to the pooled table. The table then calls
 * back once per section header and once per row. Both callbacks read rewardBuckets, so Populate
 * must have set it first.
 */
using System.Collections.Generic;
using UnityEngine;

public class KingdomLeagueLeaderboardPanel : MonoBehaviour
{
    [SerializeField]
    private SAPooledUITable     table;
    [SerializeField]
    private LeaderboardSectionCell sectionCell;
    [SerializeField]
    private KingdomLeagueCell  rowCell;
    private KingdomLeagueStage  kingdomLeague;
    private List< RewardBucket< com.torvinex.wolf.model.KLProgressItemTO > > rewardBuckets;

    public void Populate( KingdomLeagueStage kingdomLeague )
    {
        this.kingdomLeague = kingdomLeague;
        
        com.torvinex.wolf.model.KLProgressItemTO[] progresses = kingdomLeague.Progresses;
        
        // With no progress data the table is left as it was, and rewardBuckets keeps its previous
        // value.
        if( progresses == null )
        {
            return;
        }
        
        rewardBuckets = ContestUtils.GenerateRewardBucket( progresses, kingdomLeague.FindStage( com.torvinex.wolf.config.ContestStageType.ContestStagePost ).stageSuccessfulRewards );
        List< List< com.torvinex.wolf.model.KLProgressItemTO > > treePointsBySection = ContestUtils.RewardBucketToSectionList( rewardBuckets );

        table.PopulateSections( treePointsBySection, PopulateSectionHandle, PopulateSectionRowHandle );
    }

    private GameObject PopulateSectionHandle( SAPooledUITable table, int sectionIndex )
    {
        LeaderboardSectionCell c = table.GetPooledInstance< LeaderboardSectionCell >( sectionCell );

        // A section index beyond the buckets still gets a pooled cell back, just without any
        // rewards filled in.
        if( rewardBuckets.Count > sectionIndex )
        {
            c.PopulateReward( rewardBuckets[sectionIndex].Rewards );
            UIUtils.StretchWidgetWidth( c.transform ); 
        }

        return c.gameObject;
    }
    
    private GameObject PopulateSectionRowHandle( SAPooledUITable table, com.torvinex.wolf.model.KLProgressItemTO item, int sectionIndex, int rowIndex )
    {
        KingdomLeagueCell c = table.GetPooledInstance< KingdomLeagueCell >( rowCell );

        if( rewardBuckets.Count > sectionIndex  )
        {
            RewardBucket< com.torvinex.wolf.model.KLProgressItemTO > bucket = rewardBuckets[sectionIndex];
            if( bucket.Items.Count > rowIndex )
            {
                // The position is looked up from the item across all buckets, not taken from
                // rowIndex within this section.
                int positionIndex = ContestUtils.FindPosition( rewardBuckets, item );
                c.PopulateLeaderboardRow( kingdomLeague, bucket.Items[rowIndex], positionIndex );
                UIUtils.StretchWidgetWidth( c.transform );
            }
        }

        return c.gameObject;
    }
    
    
}

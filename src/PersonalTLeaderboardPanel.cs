/*
 * Builds a sectioned personal tournament leaderboard with one section per reward tier. Init stores
 * the stage and populates, and Refresh repopulates only once a stage has been set. When Auto is
 * set, Start initializes from the session's tournament. Populate buckets the progress entries by
 * the post stage's rewards, and the pooled table calls back per section header and per row, both
 * reading rewardBuckets.
 */
using System.Collections.Generic;
using com.ea.SA;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PersonalTLeaderboardPanel : MonoBehaviour
{
    [SerializeField]
    private SAPooledUITable         Table;
    [SerializeField]
    private LeaderboardItem         rowPrefab;
    [SerializeField]
    private LeaderboardSectionCell sectionPrefab;

    /// <summary>
    /// When true, Start pulls the session's tournament itself instead of waiting for an outside
    /// Init call.
    /// </summary>
    public bool Auto;
    
    private PersonalTournamentStage Tournament;
    private List< RewardBucket< com.torvinex.wolf.model.PTProgressItemTO > > rewardBuckets;

    private void Start()
    {
        if( Auto )
        {
            Init( Session.Instance.Contests.PersonalTournament );
        }
    }

    public void Init( PersonalTournamentStage tournament )
    {
        Tournament = tournament;
        Populate();
    }
    
    /// <summary>
    /// Guards calls that arrive before Init, so Populate never runs with a null tournament.
    /// </summary>
    public void Refresh()
    {
        if( Tournament == null )
        {
            return;
        }

        Populate();
    }

    private void Populate()
    {
        rewardBuckets = ContestUtils.GenerateRewardBucket( Tournament.Progresses, Tournament.FindStage( ContestStageType.ContestStagePost ).stageSuccessfulRewards );
        List< List< PTProgressItemTO > > treePointsBySection = ContestUtils.RewardBucketToSectionList( rewardBuckets );

        Table.PopulateSections( treePointsBySection, PopulateSectionHandle, PopulateSectionRowHandle );
    }

    private GameObject PopulateSectionHandle( SAPooledUITable table, int sectionIndex )
    {
        LeaderboardSectionCell c = table.GetPooledInstance< LeaderboardSectionCell >( sectionPrefab );

        // A section index beyond the buckets still returns a pooled cell, just without rewards.
        if( rewardBuckets.Count > sectionIndex )
        {
            UIUtils.StretchWidgetWidth( c.transform ); 
            c.PopulateReward( rewardBuckets[sectionIndex].Rewards );
        }

        return c.gameObject;
    }
    
    private GameObject PopulateSectionRowHandle( SAPooledUITable table, com.torvinex.wolf.model.PTProgressItemTO item, int sectionIndex, int rowIndex )
    {
        LeaderboardItem c = table.GetPooledInstance< LeaderboardItem >( rowPrefab );

        if( rewardBuckets.Count > sectionIndex  )
        {
            RewardBucket< com.torvinex.wolf.model.PTProgressItemTO > bucket = rewardBuckets[sectionIndex];

            if( bucket.Items.Count > rowIndex )
            {
                int positionIndex = ContestUtils.FindPosition( rewardBuckets, item );
                // The row receives the found position minus one, so a FindPosition result of 3 is
                // passed as 2.
                c.Populate( item, positionIndex - 1 );
                UIUtils.StretchWidgetWidthHack( c.transform );
            }
        }

        return c.gameObject;
    }

}

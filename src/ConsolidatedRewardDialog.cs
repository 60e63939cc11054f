/*
 * Shows a list of rewards as a carousel. ItemGrid holds one cell per reward, with the prefab
 * chosen by reward kind, and DotGrid holds one dot per index. Update moves both grids forward
 * every switchTimeInSeconds. Auto-advance stops after the last reward, or as soon as the player
 * presses a dot, and from then on the dot presses control the position.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

public class ConsolidatedRewardDialog : BaseDialog
{
    [SerializeField]
    private GameObject CarouselBar;

    [SerializeField]
    private SAPooledUITable ItemGrid;
    [SerializeField]
    private SAPooledUITable DotGrid;

    [SerializeField]
    private RewardItem rewardPrefab;

    [SerializeField]
    private TroopXPRewardItem troopXpPrefab;

    [SerializeField]
    private ConsolidatedRewardDot dotPrefab;

    [SerializeField]
    private float switchTimeInSeconds = 2.0f;

    private int currentIndex = 0;
    private float appearTime = 0f;
    /// <summary>
    /// Stops auto-advance. It is set both by a dot press and by reaching the end.
    /// </summary>
    private bool playerIntervene = false;

    public static ConsolidatedRewardDialog Show(List<RewardData> rewards)
    {
        UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.consolidatedRewardDialogPrefab);
        ConsolidatedRewardDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<ConsolidatedRewardDialog>();
        dialog.Setup(rewards);
        return dialog;
    }


    public void Setup(List<RewardData> rewards)
    {
        // A RewardData that has neither troopXp nor baseReward gets no prefab, so the callback
        // skips a null cell.
        ItemGrid.Populate<ConsolidatedRewardItem, RewardData>(GetItemPrefab, rewards,
            (ui, reward) =>
            {
                if (ui != null)
                {
                    ui.Setup(reward);
                }
            });

        List<int> dots = new List<int>();
        for (int i = 0; i < rewards.Count; i++)
        {
            dots.Add(i);
        }

        DotGrid.Populate<ConsolidatedRewardDot, int>(dotPrefab, dots, (dot, index) =>
        {
            // Each dot stores its own index so that DotPressed can jump to that position.
            dot.SetIndex(index);
            ButtonSymbol button = dot.GetComponent<ButtonSymbol>();
            if (button != null)
            {
                button.OnClick += DotPressed;
            }
        });

        // Shows index 0 straight away, moves currentIndex to 1 and starts the timer.
        IterateIndex();
    }

    public ConsolidatedRewardItem GetItemPrefab(RewardData reward)
    {
        // Troop XP takes precedence when both fields are set.
        if (reward.troopXp != null)
        {
            return this.troopXpPrefab;
        }
        else if (reward.baseReward != null)
        {
            return this.rewardPrefab;
        }

        return null;
    }

    public void DotPressed(ButtonSymbol button)
    {
        // Searching upward also finds the dot when the button sits on a child of the dot.
        ConsolidatedRewardDot dot = button.gameObject.GetComponentInParent<ConsolidatedRewardDot>();
        if (dot != null)
        {
            this.MoveToIndex(dot.GetIndex());
            this.playerIntervene = true;
        }
    }

    static Action<ConsolidatedRewardItem, RewardData> btl;

    protected override void Update()
    {
        base.Update();

        if (!this.playerIntervene)
        {
            // The timer counts down. Each time it reaches zero or below, the carousel advances and
            // the timer is reset to switchTimeInSeconds.
            if (this.appearTime <= 0f)
            {
                this.IterateIndex();
            }

            this.appearTime -= Time.deltaTime;
        }
    }

    private void IterateIndex()
    {
        this.MoveToIndex(this.currentIndex);

        this.currentIndex++;
        // After the last cell has been shown, currentIndex equals the cell count and auto-advance
        // stops. For example, with three cells it shows 0, 1 and 2, then stops.
        if (this.ItemGrid.NumberOfCells == this.currentIndex)
        {
            this.playerIntervene = true;
        }

        this.appearTime = this.switchTimeInSeconds;
    }

    private void MoveToIndex(int index)
    {
        this.ItemGrid.ScrollToIndex(index, 20f);
        this.DotGrid.ScrollToIndex(index, 20f);
    }
}

public class ConsolidatedRewardDot : MonoBehaviour
{
    private int index;

    public void SetIndex(int buttonIndex)
    {
        this.index = buttonIndex;
    }

    public int GetIndex()
    {
        return this.index;
    }
}

public class RewardData
{
    public TroopExperienceEarnedTO troopXp = null;
    public RewardTO baseReward = null;

    /// <summary>
    /// Defaults to one unit of the reward.
    /// </summary>
    public int count = 1;
}

public abstract class ConsolidatedRewardItem : MonoBehaviour
{
    [SerializeField]
    protected UILabel titleLabel;

    [SerializeField]
    protected UILabel amountLabel;

    public abstract bool Setup(RewardData rewardData);
}

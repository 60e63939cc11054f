/*
 * Runs the chest-opening dialog. Before the chest opens, icons of its possible rewards stream
 * along a configured path. Show loads the prefab and calls Setup, which copies, shuffles and
 * de-duplicates the possible rewards and subscribes to the chest's open events. Until opening
 * starts, Update spawns a ChestContents object every appearRate seconds; the first frame pre-fills
 * the path by fast-forwarding each new object. Objects whose path has ended are reused, and
 * rewards cycle through them as a queue. When opening starts, every object flies into the chest.
 * Once the chest is open, the dialog shows the reward and offers to open or buy another chest, or
 * it closes itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.commands;
using comms;
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public sealed class ChestDialog : BasicDialog {

	[SerializeField]
	private UILabel title;
	[SerializeField]
	private ChestItem chestItem;

	[SerializeField]
	private ButtonSymbol openButton;
	[SerializeField]
	private ButtonSymbol repeatButton;
	[SerializeField]
	private ButtonSymbol repeatButtonWithCost;
	[SerializeField]
	private ButtonSymbol closeButton;

	[SerializeField]
	private ResourceAmountSymbol repeatCost;

	[SerializeField]
	private GameObject chestContentsPrefab;
	[SerializeField]
	private List<Transform> contentPath;

	[SerializeField]
	private float animationTime = 8f;

	[SerializeField]
	private float appearRate = .8f;

    private bool firstUpdate = true;
    private RewardTO reward;
    /// <summary>
    /// Working queue of rewards to display. Rewards that were shown are moved to the back, and
    /// rewards that can't be shown are dropped.
    /// </summary>
    private List<BaseReward> possibleRewards = null;
    /// <summary>
    /// Pool of spawned content objects, created on first use.
    /// </summary>
    private List<ChestContents> contents = null;
    private float appearTime = 0f;
    private bool openHasStarted = false;
    /// <summary>
    /// Chests that came from a PvP map location are not offered for purchase again.
    /// </summary>
    private bool chestFromPvP;

	public static ChestDialog Show(RewardTO reward){
		UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.chestDialog);
		ChestDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<ChestDialog>();
		dialog.Setup(reward);
		return dialog;
	}

	private void Setup(RewardTO rewardTo){
		HidePostOpenButtons();
		this.reward = rewardTo;
		possibleRewards = new List<BaseReward>();
		// Copies the list, so the reward's own possibleRewards is not changed by the shuffle and
		// the queue rotation.
		if (reward != null && reward.possibleRewards != null) {
			possibleRewards.AddRange (reward.possibleRewards);
		}
		ProcessPossibleRewards();

        chestFromPvP = !String.IsNullOrEmpty(reward.pvpMapLocation);

		Sound.PostEvent ("chest_loop", this.gameObject);

		openButton.OnClick += delegate(ButtonSymbol obj) {
			chestItem.ForceOpen();
		};
		chestItem.Opened += this.OnOpened;
		chestItem.OpenStarted += this.OpenStarted;

        if (reward != null) {
            ClientChestTemplate chestTemplate = Config.Shared.GetClientChestById(reward.rewardTemplate.sourceId);
            if (chestTemplate != null)
                title.text = Lang.Tran(chestTemplate.name);
            else
                title.text = Lang.Tran("chest-open-title", "Open your chest!"); // instead of crashing

            // The chest item gets the template even when the lookup failed and returned null.
            this.chestItem.Setup(reward, chestTemplate);
        }
	}

	private void ProcessPossibleRewards() {
		if (possibleRewards.Count <= 1) {
			this.AddFakeRewards();
		}
		
		// Shuffle the possible rewards
        for (int i = possibleRewards.Count-1; i >= 0; i--) {
            int idx = UnityEngine.Random.Range(0, possibleRewards.Count);
            BaseReward br = possibleRewards[idx];
            possibleRewards.Remove(br);
            possibleRewards.Insert(i, br);
        }

        HashSet<ResourceType> resourceTypes = new HashSet<ResourceType>();
        // Walking backwards lets removals happen without skipping elements still to be visited.
        // Only currency rewards that have a resource are filtered, so other reward types may
        // repeat.
        for (int i = possibleRewards.Count - 1; i >= 0; i--) {
            BaseReward possibleReward = possibleRewards[i];
            if (possibleReward != null && possibleReward is CurrencyReward && ((CurrencyReward)possibleReward).resource != null) {
                if (resourceTypes.Contains(((CurrencyReward)possibleReward).resource.type)){
                    // Only allow one of each resource
                    possibleRewards.Remove(possibleReward);
                } else {
                    // Note when we have seen a resource
                    resourceTypes.Add(((CurrencyReward)possibleReward).resource.type);
                }
            }
        }
	}

	private void AddFakeRewards() {
	}

	protected override void Update () {
		base.Update ();

		if (!openHasStarted) {

			if (this.firstUpdate) {
				this.firstUpdate = false;
				// With the defaults, 8 / 0.8 gives about ten objects. Object i is fast-forwarded
				// by i*0.8 s, so the path looks as if it had been spawning for the full animation
				// time.
				float items = this.animationTime / this.appearRate;
				for(int i = 0; i < items; i++) {
					ChestContents content = this.StartNewChestContent();
					if (content != null) {
						content.FastForward(i * this.appearRate);
					}
				}

			} else {
				this.appearTime += Time.deltaTime;

				if (this.appearTime >= this.appearRate) {
					// The timer resets to zero, not by subtracting appearRate, so any overshoot in
					// a frame is dropped.
					this.appearTime = 0f;
					this.StartNewChestContent();
				}
			}
			
		}
	}

	/// <summary>
	/// Takes the first pooled object whose path has finished, or creates a new one, then loads it
	/// with the next reward from the queue.
	/// </summary>
	private ChestContents StartNewChestContent(){
		ChestContents content = null;
		if (contents != null) {
			foreach (ChestContents cc in contents) {
				if (cc.IsAvailable()) {
					content = cc;
					break;
				}
			}
		}

		if (content == null) {
			content = this.CreateNewChestContent();
		}

		if (content != null) {
			this.AddNextPossibleReward (content);	
		}

		return content;
	}

	private ChestContents CreateNewChestContent() {
		if (contents == null) {
			contents = new List<ChestContents>();
		}

		if (chestContentsPrefab != null) {
			GameObject go = (GameObject)ResourceLoader.Instantiate(chestContentsPrefab);
			if (go != null) {
				go.transform.parent = this.transform;
				if (contentPath != null && contentPath.Count > 0) {
					// A new object starts at the first waypoint, which matches where StartOnPath
					// places it.
					go.transform.localPosition = contentPath[0].localPosition;
				}
				ChestContents cc = go.GetComponent<ChestContents>();
				if (cc != null) {
					// An instance without a ChestContents component is not pooled or returned.
					contents.Add(cc);
					return cc;
				}
			}
		}

		return null;
	}

	private void OpenStarted(){
		openButton.SetActiveIfExists(false);
		Sound.PostStopEvent ("chest_loop", this.gameObject);
		// Setting this flag stops Update from spawning more objects.
		openHasStarted = true;
		if(contents != null){
			foreach(ChestContents cc in contents){
				// Every pooled object flies to the chest in 0.25 s, including objects that had
				// already finished their path.
				cc.FlyToChest(chestItem.gameObject.transform.position, .25f);
			}
		}
	}

	private void AddNextPossibleReward(ChestContents content){
		bool contentSet = false;
		// Takes rewards off the front of the queue until the content accepts one. An accepted
		// reward goes to the back, so rewards keep cycling. A rejected reward is dropped for good.
		// For example, [Spark, Gold] loses Spark, shows Gold and leaves [Gold].
		while (possibleRewards != null && possibleRewards.Count > 0 && !contentSet) {
			bool rewardSet = content.SetContent (possibleRewards [0]);
			BaseReward br = possibleRewards [0];
			possibleRewards.Remove (br);
			if (rewardSet) {
				possibleRewards.Add (br);
				contentSet = true;
			}
		}
		// The path starts only when a reward was set. Otherwise the object keeps its earlier tween
		// state.
		if (contentSet)
			content.StartOnPath (contentPath, animationTime);
	}

	private void OnOpened(){
        // The reward dialog gets the actual reward, not the possible rewards.
        RewardDialog.Show(reward);
		ShowPostOpenButtons();
	}

	private void HidePostOpenButtons() {
		GameObjectUtils.SetAllActive(false, new MonoBehaviour[] { repeatButton, closeButton, repeatButtonWithCost });
	}

	private void ShowPostOpenButtons() {
		// Remains false unless a repeat option is configured, and a false value closes the dialog.
		bool isSet = false;
		if (this.chestItem != null) {
			this.chestItem.StopAllParticles();
		}
		
		openButton.SetActiveIfExists(false);

        if (this.closeButton != null)
        {
            this.closeButton.SetActiveIfExists(true); // should always be shown at end of animation

            // The chest is looked up first as a client chest and then as a shop chest. Owning one
            // leads to "open another", and not owning one leads to "buy another".
            if (this.repeatButton != null) {

                ClientChestTemplate chestTemplate = Config.Shared.GetClientChestById(reward.rewardTemplate.sourceId);
                if (chestTemplate != null) {
                    
					InventoryItemTO itemTO = Session.Instance.Profile.Inventory.FindOwnedChest(chestTemplate);
					if ( itemTO != null ) {
						this.SetupOpenAnother(itemTO);
						isSet = true;
					}else{
						isSet = this.SetUpBuyAnother(chestTemplate);
					}
                } else {
                    ShopChestItem shopChest = Config.Shared.GetShopChestById(reward.rewardTemplate.sourceId);
                    if (shopChest != null){
						InventoryItemTO itemTO = Session.Instance.Profile.Inventory.FindOwnedChest(shopChest);
						if( itemTO != null ){
							this.SetupOpenAnother( itemTO );
							isSet = true;
						} else {
							isSet = this.SetUpBuyAnother (shopChest);
						}
					}
                }
            }
        }

		if (!isSet) {
			this.Close();
		}
	}

    private void SetupOpenAnother(InventoryItemTO owned) {
		this.repeatButton.SetActiveIfExists(true);
		this.repeatButton.ResetOnClick(
                button => OpenAnother(owned));
        this.repeatButton.SetText(Lang.Tran("chest_open_another", "Open Another"), 0);
	}

	private bool SetUpBuyAnother(ClientChestTemplate chest){
		// Takes the first shop chest whose chestIds list contains this chest's id. With no match
		// the method returns false.
		if (!chestFromPvP && this.repeatCost != null && this.repeatButton != null) {
			foreach (ShopChestItem sci in Config.Shared.shopChests) {
				foreach(string chestId in sci.chestIds){
					if(chestId == chest.id){
						return this.SetUpBuyAnother (sci);
					}
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Always returns true and uses the costed repeat button, not the plain one.
	/// </summary>
	private bool SetUpBuyAnother(ShopChestItem chest)
	{
		GameObjectUtils.SetAllActive(true, new MonoBehaviour[] { repeatButtonWithCost });
		this.repeatCost.SetCost(chest.cost);
		this.repeatButtonWithCost.ResetOnClick(delegate(ButtonSymbol button) {
			BuyChest(chest.id);
		});
        this.repeatButtonWithCost.SetText(Lang.Tran("chest_buy_another", "Buy Another"), 0);
		
        return true;
	}
	
	private void BuyChest(String shopChestId) {
        ShopChestItem chest = null;
        // There is no break, so if several shop chests share the id, the last match wins.
        foreach (ShopChestItem sci in Config.Shared.shopChests)
        {
            if (sci.id == shopChestId) {
                chest = sci;
            }
        }
		if (chest != null) {
			Requirements.Act (chest.cost, 
				delegate(RequirementActionResult result) {
					if (result.Success) {
						// The dialog closes before the purchase command starts, and only after the
						// cost requirement succeeded.
						this.Close ();
						BuyChestCommand.StartCoroutine (chest, string.Empty);
					}
				});
		}

	}

    private void OpenAnother(InventoryItemTO item)
    {
        // Closes first, then consumes the owned inventory item's reward through the command.
        this.Close();
        ConsumeInventoryCommand.CreateAndExecute(Session.Instance.Profile, item.reward);
    }

    public override void Close() {
        base.Close();
        // After the dialog closes, unreferenced assets such as the loaded content prefabs can be
        // freed.
        Resources.UnloadUnusedAssets();
    }
}

/*
 * Contains the dialogs for joining, creating and finding an alliance, a diamond-spend
 * confirmation, and a general text-entry dialog. Each is a BaseDialog whose static Show
 * instantiates a prefab through RootUI.AddDialogPrefab. JoinAllianceDialog routes to
 * FindAllianceDialog or CreateAllianceDialog. CreateAllianceDialog charges the configured cost
 * before starting the create command, and a static flag blocks reopening it until
 * PlayerCanJoinAlliance resets it. MessageEntryDialog raises Finished on close, so callers can
 * read Submitted and InputValue.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CreateAllianceDialog : BaseDialog
{
    /// <summary>
    /// Shared by all instances. Submit sets it false, and only PlayerCanJoinAlliance sets it back,
    /// so Show returns null in between.
    /// </summary>
    private static bool canCreate = true;

    public UIInput NameInput;
    public ResourceAmountSymbol CreateCost;

    protected override void Start()
    {
        if (CreateCost)
        {
            CreateCost.SetCost(Config.Shared.globals.allianceCreateCost, false);
        }

        if (NameInput)
        {
            NameInput.characterLimit = (int)Config.Shared.globals.maxAllianceName;
            NameInput.onValidate = CharUtils.ValidateNameInput;
        }

        base.Start();
    }

    /// <summary>
    /// A null name, or one shorter than minAllianceName after trimming, returns silently and leaves
    /// the dialog open. Otherwise the cost is charged through Requirements.Act and the create
    /// command starts only on success. The dialog destroys itself right away without waiting for
    /// that result.
    /// </summary>
    public void Submit()
    {
        var name = NameInput.value;

        if (name == null) return;

        name = name.Trim();

        if (name.Length < Config.Globals.minAllianceName) return;

        canCreate = false;

        Requirements.Act(Config.Shared.globals.allianceCreateCost, (RequirementActionResult result) =>
        {
            if (result.Success)
            {
                comms.CreateAllianceCommand.StartCoroutine(name);
            }
        });

        Destroy(gameObject);
    }

    public static void PlayerCanJoinAlliance()
    {
        canCreate = true;
    }

    public static CreateAllianceDialog Show()
    {
        if (canCreate)
        {
            CreateAllianceDialog g;
            g = RootUI.AddDialogPrefab<CreateAllianceDialog>(ResourceLoader.Instance.Load("UI/dialogs/CreateAllianceDialog"));

            return g;
        }
        else
        {
            return null;
        }
    }
}

public class DiamondConfirmDialog : BaseDialog
{
    public bool Confirmed { get; private set; }

    [SerializeField] UILabel textLabel;

    /// <summary>
    /// Confirmed becomes true only here, and Close follows immediately.
    /// </summary>
    public void ConfirmClicked()
    {
        Confirmed = true;
        Close();
    }

    /// <summary>
    /// A threshold of zero or below turns confirmation off. Example: with a threshold of 100,
    /// spending 99 shows no dialog and spending 100 shows one, provided a prefab path is
    /// configured.
    /// </summary>
    public static bool ShouldShow(int diamondAmount)
    {
        var minDiamondConfirm = Config.Globals.minDiamondConfirmation;
        return (minDiamondConfirm > 0 && diamondAmount >= minDiamondConfirm && Config.UIConfig.diamondConfirmDialog != null);
    }

    /// <summary>
    /// Returns null when the configured prefab cannot be loaded.
    /// </summary>
    public static DiamondConfirmDialog Show(int diamondAmount)
    {
        UnityEngine.Object resource = ResourceLoader.Instance.Load(Config.UIConfig.diamondConfirmDialog);

        if (resource)
        {
            DiamondConfirmDialog result = RootUI.AddDialogPrefab<DiamondConfirmDialog>(resource);

            if (result && result.textLabel)
            {
                result.textLabel.text = Lang.Tran("spend-diamond-confirm",
                    "amount", StringUtils.AddCommasToNumber(diamondAmount),
                    "Do you really want to spend [amount] Diamonds?");
            }

            return result;
        }
        return null;
    }
}

public class FindAllianceDialog : BaseDialog
{
    [SerializeField]
    SATabbedUI tab;

    [SerializeField]
    int recommendedTabIndex;

    [SerializeField]
    int searchTabIndex;

    [SerializeField]
    SAPooledUITable recommendedGrid;

    [SerializeField]
    AllianceRecommendedItem recommendedItemPrefab;

    [SerializeField]
    GameObject loadingRecommendedPrefab;

    public static void Show()
    {
        // Falls back to the baked config when the shared config has no dialog path.
        var uiAsset = Config.Shared.uiConfig.findAllianceDialog ?? Config.SharedBaked.uiConfig.findAllianceDialog;
        RootUI.AddDialogPrefab(ResourceLoader.Instance.Load(uiAsset));
    }

    void Awake()
    {
        tab.TabChanged += DispatchTabIndex;
        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, false);
    }

    protected override void Start()
    {
        base.Start();

        // Dispatching the default index makes the default tab load its content without waiting for
        // a tab change.
        DispatchTabIndex(tab.DefaultTabIndex);
    }

    /// <summary>
    /// An index matching neither configured index does nothing. If both configured indices are
    /// equal, the recommended tab wins.
    /// </summary>
    void DispatchTabIndex(int index)
    {
        if (index == recommendedTabIndex)
        {
            RecommendedTabClicked();
        }
        else if (index == searchTabIndex)
        {
            SearchTabClicked();
        }
    }

    /// <summary>
    /// The grid is cleared and the loading indicator shown before the request. The response handler
    /// hides the indicator and fills the grid.
    /// </summary>
    void RecommendedTabClicked()
    {
        recommendedGrid.RemoveAll();

        var cmd = new comms.GetAllianceRecommendationsCommand();
        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, true);

        // Returns empty list if not in alliance
        cmd.Execute((response) =>
        {
            PopulateWithRecommendedAlliances(response.getAllianceRecommendations.alliances.ToList());
        });
    }

    private void PopulateWithRecommendedAlliances(List<AllianceTO> alliances)
    {
        // The response may arrive after the dialog is destroyed, and Unity's null test on this
        // skips the update in that case.
        if (!this) return;

        GameObjectUtils.SetActiveIfExists(loadingRecommendedPrefab, false);
        recommendedGrid.Populate(recommendedItemPrefab, alliances, (item, alliance) =>
        {
            item.Set(alliance);
        });
    }

    void SearchTabClicked()
    {

    }
}

public class JoinAllianceDialog : BaseDialog
{
    public void JoinClicked()
    {
        FindAllianceDialog.Show();
    }

    /// <summary>
    /// Closes itself before opening the create dialog. If creation is blocked, Show returns null
    /// and nothing opens.
    /// </summary>
    public void CreateClicked()
    {
        Close();
        CreateAllianceDialog.Show();
    }

    public static JoinAllianceDialog Show()
    {
        JoinAllianceDialog result = RootUI.AddDialogPrefab<JoinAllianceDialog>(ResourceLoader.Instance.Load("UI/dialogs/JoinAllianceDialog"));

        return result;
    }
}

public class MessageEntryDialog : BaseDialog
{
    [SerializeField]
    UILabel descLabel;

    [SerializeField]
    UIInput inputLabel;

    [SerializeField]
    ButtonSymbol submitButton;

    /// <summary>
    /// Used only when SubmitPredicate is null. The default of 1 rejects empty input.
    /// </summary>
    public int MinLength = 1;
    public Predicate<string> SubmitPredicate;

    public bool Submitted { get; private set; }

    public event Action<MessageEntryDialog> Finished;

    protected void Awake()
    {
        if (inputLabel)
        {
            inputLabel.onValidate = CharUtils.ValidateBasicInput;
            inputLabel.label.text = Lang.Tran("tap-to-enter-message", "Tap to enter your message...");
        }
    }

    /// <summary>
    /// A set SubmitPredicate decides alone and MinLength is ignored. Without one, the input length
    /// must reach MinLength. Example: MinLength 0 lets an empty string submit.
    /// </summary>
    public void SubmitKick()
    {
        if ((SubmitPredicate != null && SubmitPredicate(inputLabel.value))
            || (SubmitPredicate == null && inputLabel.value.Length >= MinLength))
        {
            Submitted = true;
            Close();
        }
    }

    public int MaxLength
    {
        get { return inputLabel.characterLimit; }
        set { inputLabel.characterLimit = value; }
    }

    public string InputHintText
    {
        get { return inputLabel.defaultText; }
        set { inputLabel.defaultText = value; }
    }

    /// <summary>
    /// The value passes through PostProcessUILabel before it is stored. The label text is
    /// overwritten with it only when there is no hint text.
    /// </summary>
    public string InputValue
    {
        get { return inputLabel.value; }
        set
        {
            string reset = LangLocaliseTest.PostProcessUILabel(null, value, false);
            inputLabel.value = reset;
            if (String.IsNullOrEmpty(InputHintText))
            {
                inputLabel.label.text = reset;
            }
        }
    }

    /// <summary>
    /// The IsClosed guard means Finished fires once even if Close is called again. It fires before
    /// the base close, while Submitted and InputValue are still readable.
    /// </summary>
    public override void Close()
    {
        if (!IsClosed)
        {
            if (Finished != null)
                Finished(this);
            base.Close();
        }
    }

    /// <summary>
    /// Assigning finished replaces any existing handlers, so callers either pass it here or add
    /// handlers with += afterwards. A null or empty cta falls back to the button-continue text.
    /// </summary>
    public static MessageEntryDialog Show(string title, string desc = null, string cta = null, Action<MessageEntryDialog> finished = null)
    {
        var prefab = Resources.Load("UI/dialogs/MessageEntryDialog");
        MessageEntryDialog widg = RootUI.AddDialogPrefab<MessageEntryDialog>(prefab);
        widg.Finished = finished;
        if (widg.Dialog)
        {
            widg.Dialog.Title = title;
        }

        if (widg.descLabel)
        {
            widg.descLabel.text = desc;
        }

        if (widg.submitButton)
        {
            widg.submitButton.SetText(!string.IsNullOrEmpty(cta) ? cta : Lang.Tran("button-continue"));
        }

        return widg;
    }
}

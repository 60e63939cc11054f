/*
 * Waits until the session context is valid, then runs the configured resume-battle actions once
 * and closes when they end or when none were started. Show builds a basic dialog with localized
 * resume text.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class ResumeBattleDialog : BaseDialog 
{
    private ActionSequence actionSequence; 
    private bool started;

    protected override void Start()
    {
        base.Start();
    }

    protected override void ApplyContext()
    {
    }

    protected override void Update()
    {
        base.Update();
        // The started flag limits the actions to one run. An empty action list still sets it, so
        // that frame's LateUpdate closes the dialog.
        if (!started && Session.Instance.Context.IsContextValid())
        {
            if (PromptActions.Length > 0)
            {
                actionSequence = Session.Instance.Actions.Run(PromptActions);
            }

            started = true;
        }
    }

    private void LateUpdate()
    {
        if ( started )
        {
            if (actionSequence == null || actionSequence.Ended)
            {
                Close();
            }
        }
    }

    private static BaseAction[] PromptActions
    {
        get
        {
            return Config.UIConfig.resumeBattleActions;
        }
    }

    public static BaseDialog Show()
    {
        return BasicDialog.Show( new BasicDialog.DialogData( "title-headline-2" )
        {
            Title = Lang.Tran( "resumebattle-title", "Resume Battle" ),
            Headline = Lang.Tran( "resumebattle-headline", "Battle interrupted!" ),
            Body = Lang.Tran( "resumebattle-desc", "Your battle was interrupted, but do not fear, it shall resume!" )
        } );
    }
}

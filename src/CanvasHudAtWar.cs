/*
 * A HUD badge that labels the war as at war or preparing, shows a per-frame countdown to the
 * stage's expiry, and opens the war dialog when clicked. The stage is captured once in Start, and
 * Update keeps reading that same object. When enabled, it sizes the parent widget to the bounding
 * widget. When disabled, it collapses the parent's height to zero and keeps the width.
 */
using UnityEngine;

public class CanvasHudAtWar : MonoBehaviour
{
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel timeLabel;
    [SerializeField]
    private UIWidget boundingWidget;
    
    private ContestStageBase    contestStage;
    private UIWidget            parentWidget;
    
    private void Start()
    {
        Alliance myAlliance = Session.Instance.MyAlliance;
        
        // Removes itself for players without an alliance; the removal takes effect at frame end.
        if( myAlliance == null )
        {
            Destroy( gameObject );
            return;
        }
        
        contestStage            = Session.Instance.Contests.War;

        if( titleLabel )
        {
            if( contestStage is WarStageInProgress )
            {
                titleLabel.text = Lang.Tran( "canvas-atwar", "AT WAR" );
            }
            else if( contestStage is WarStagePre )
            {
                titleLabel.text = Lang.Tran( "canvas-prewar", "PREPARE FOR WAR" );
            }
            else
            {
                titleLabel.text = string.Empty;
            }
        }
        
        // OnEnable runs before Start, so on the first enable parentWidget is still null and no
        // resize happens. Only later enables and disables resize the parent, and without a
        // UIWidget parent they never do.
        if( transform.parent != null )
        {
            parentWidget            = transform.parent.GetComponent< UIWidget >();
        }
    }

    private void Update()
    {
        if( timeLabel && contestStage != null )
        {
            timeLabel.text = DateUtils.CreateFriendlyTimeSpanString( contestStage.GetTimeToExpire() );
        }
    }

    public void OnClick()
    {
        Session.Instance.Contests.War.ShowMainDialog();
    }
    
    private void OnEnable()
    {
        if( parentWidget != null && boundingWidget != null )
        {
            parentWidget.SetDimensions( (int)boundingWidget.localSize.x, (int)boundingWidget.localSize.y );
        }
    }

    private void OnDisable()
    {
        if( parentWidget != null && boundingWidget != null )
        {
            parentWidget.SetDimensions( (int)boundingWidget.localSize.x, 0 );
        }
    }
}

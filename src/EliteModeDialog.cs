/*
 * Elite-mode dialog that opens on its first tab whenever the tab control is assigned.
 */
using UnityEngine;

public class EliteModeDialog : BaseDialog
{
    [SerializeField]
    private SATabbedUI tabs;

    protected override void Start()
    {
        base.Start();

        if (tabs)
        {
            tabs.SetActiveTab(0);
        }
    }
}

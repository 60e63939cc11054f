/*
 * Keeps a single button in step with the elite-mode state: each frame its text and enabled flag
 * come from the session's elite mode, and clicks are passed back to it.
 */
using UnityEngine;

public class EliteModeDeclarePanel : MonoBehaviour
{
    [SerializeField]
    private ButtonSymbol DeclareButton;

    private void Start()
    {
        // Calling Update from Start makes the button correct on its first displayed frame.
        Update();
    }

    private void Update()
    {
        if (Session.Exists)
        {
            var mode = Session.Instance.Contests.EliteMode;

            if (DeclareButton)
            {
                this.DeclareButton.SetText(mode.GetContextualButtonText());
                this.DeclareButton.Enabled = mode.ContextualButtonEnabled();
            }
        }
    }

    public void DeclareButtonClicked()
    {
        Session.Instance.Contests.EliteMode.ContextualButtonClicked();
    }
}

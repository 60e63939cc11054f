/*
 * Opens a tutorial slide by its SlideId, either on an NGUI click message or when
 * TutorialSlideClick is called; an empty id does nothing.
 */
using UnityEngine;
using System;

public class TutorialSlideActivator : MonoBehaviour
{
	public string SlideId;

	void OnClick()
	{
		if (!String.IsNullOrEmpty(this.SlideId)) {
            TutorialSlideDialog.ShowDialog(this.SlideId); 
		}
    }
	public void TutorialSlideClick()
	{
		if (!String.IsNullOrEmpty(this.SlideId)) {
            TutorialSlideDialog.ShowDialog(this.SlideId); 
		}
	}
}

/*
 * Ties a background object's lifetime to a dialog: after the dialog raises Closed, Update waits
 * until the dialog object is destroyed and then destroys the background. Destroying this component
 * also destroys the background unless Unlink cleared the reference first.
 */
using UnityEngine;

public class DialogSceneHandle : MonoBehaviour
{
	private GameObject background;
	private SABaseDialog dialog;
	
	private bool waitingForDialogToDestroy;

	public void Setup( GameObject backgroundIn, SABaseDialog dialogIn )
	{
		background = backgroundIn;
		dialog = dialogIn;
		dialog.Closed += Dialog_Closed;
		
		// in case we became inactive somehow, make sure we reset the object's status
		if( background )
		{
			background.SetActive( isActiveAndEnabled );
		}
	}
	
	private void Dialog_Closed( SABaseDialog obj )
	{
		waitingForDialogToDestroy = true;
	}

	private void DestroyBackground()
	{
		if( this && background )
		{
			Destroy( background );
		}
	}

	void Update()
	{
		// Unity's overloaded null check is true only once the dialog object has actually been
		// destroyed.
		if( waitingForDialogToDestroy && (dialog == null) )
		{
			DestroyBackground();
		}
	}

	void OnEnable()
	{
		if( background )
		{
			background.SetActive( true );
		}
	}
	
	void OnDisable()
	{
	}
	
	void OnDestroy()
	{
		DestroyBackground();
	}

	public void Unlink()
	{
		background = null;
	}
}

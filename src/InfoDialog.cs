/*
 * Dialog that links to next and previous dialog prefabs; each navigation button shows only when
 * its prefab is set, and navigating closes this dialog before adding the target.
 */
using UnityEngine;

public class InfoDialog : BaseDialog 
{
	public GameObject NextButton;
	public GameObject PrevButton;
	public GameObject NextPrefab;
	public GameObject PrevPrefab;
	
	protected override void Start () 
	{
		base.Start();

		if( NextButton )
			NextButton.SetActive(NextPrefab != null);
		if( PrevButton )
			PrevButton.SetActive(PrevPrefab != null);
	}
	
	public void OnNext()
	{
		GoToDialog(NextPrefab);
	}
	
	public void OnPrev()
	{
		GoToDialog(PrevPrefab);
	}
	
	private void GoToDialog( GameObject prefab )
	{
		if( prefab != null )
		{
			Close();
			RootUI.AddDialogPrefab(prefab);
		}
	}
}

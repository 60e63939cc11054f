using UnityEngine;

/// <summary>
/// The developer's start screen, shown instead of the normal login while the DeveloperLogin
/// setting is on: it picks the server environment and plays online there, or plays with mocked
/// comms and the profile saved on this device.
/// </summary>
public class DevLoginDialog : BaseDialog
{
	public const string VIEW = "UI/dialogs/DevLoginDialog";

	[SerializeField] UIInput environmentInput;

	public static DevLoginDialog Show()
	{
		return RootUI.AddDialogPrefab<DevLoginDialog>(ResourceLoader.Instance.Load(VIEW));
	}

	protected override void Start()
	{
		base.Start();
		if (environmentInput != null && string.IsNullOrEmpty(environmentInput.value)) {
			environmentInput.value = EnvironmentPrefs.environment;
		}
	}

	/// <summary>
	/// The environment typed in, or the current one when the field is empty.
	/// </summary>
	public string Environment
	{
		get {
			var typed = environmentInput != null ? environmentInput.value.Trim() : string.Empty;
			return string.IsNullOrEmpty(typed) ? EnvironmentPrefs.environment : typed;
		}
	}

	public void PlayOnline()
	{
		var environment = Environment;
		Close();
		Session.Instance.StartPlayingOnline(environment, 0, true);
	}

	public void PlayMocked()
	{
		Close();
		Session.Instance.StartPlayingMocked(null);
	}

	/// <summary>
	/// Only one of the two buttons leaves this dialog.
	/// </summary>
	public override void CloseFromBackground()
	{
	}

	public override void CloseFromEscKey()
	{
	}
}

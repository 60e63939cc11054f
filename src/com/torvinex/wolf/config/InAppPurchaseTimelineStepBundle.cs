using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A timeline step whose bundle is shown in its own dialog while the step runs. Its field
	/// travels nested under key 6.
	/// </summary>
	public class InAppPurchaseTimelineStepBundle : InAppPurchaseTimelineStep
	{
		[DefaultValue("")]
		public string inProgressDialog_id = string.Empty;

		private bool _wbase;

		public InAppPurchaseTimelineStepBundle()
		{
		}

		public InAppPurchaseTimelineStepBundle(ValvivexRoot root) : base(root)
		{
		}

		private UnityAsset _inProgressDialog;
		[JsonIgnore]
		public UnityAsset inProgressDialog
		{
			get
			{
				if (_IsPropertyDirty(_inProgressDialog, inProgressDialog_id)) { _inProgressDialog = GetDb<GameConfig>().GetUnityAssetById(inProgressDialog_id); }
				return _inProgressDialog;
			}
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_wbase)
			{
				switch (_key)
				{
				case 1: inProgressDialog_id = _input.ReadString(); break;
				default: base.ReadKey(_key, _input); break;
				}
			}
			else if (_key == 6)
			{
				// Inside the nested block key 1 is this class's field, not the base id.
				_wbase = true;
				_input.ReadObject(this);
				_wbase = false;
			}
			else
			{
				base.ReadKey(_key, _input);
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!_wbase)
			{
				base.Write(_output);
				_wbase = true;
				_output.Write(6, this);
				_wbase = false;
			}
			else
			{
				if (!string.IsNullOrEmpty(inProgressDialog_id)) { _output.Write(1, inProgressDialog_id); }
			}
		}
	}
}

using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A bundle offered during a timeline step, with the dialog shown while it runs.
	/// </summary>
	public class InAppPurchaseTimelineStepBundle : ValvivexItem
	{
		[DefaultValue("")]
		public string bundle_id = string.Empty;

		[DefaultValue("")]
		public string inProgressDialog_id = string.Empty;

		public InAppPurchaseTimelineStepBundle() : base(null)
		{
		}

		public InAppPurchaseTimelineStepBundle(ValvivexRoot root) : base(root)
		{
		}

		private InAppPurchaseBundle _bundle;

		[JsonIgnore]
		public InAppPurchaseBundle bundle
		{
			get
			{
				if (_IsPropertyDirty(_bundle, bundle_id)) { _bundle = GetDb<GameConfig>().GetInAppPurchaseBundleById(bundle_id); }
				return _bundle;
			}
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
			switch (_key)
			{
			case 1: bundle_id = _input.ReadString(); break;
			case 2: inProgressDialog_id = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(bundle_id)) { _output.Write(1, bundle_id); }
			if (!string.IsNullOrEmpty(inProgressDialog_id)) { _output.Write(2, inProgressDialog_id); }
		}
	}
}

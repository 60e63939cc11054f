using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A step of a bundle timeline: the bundle it offers, and its countdown, duration and cooldown
	/// in seconds. A step with an in-progress dialog is an InAppPurchaseTimelineStepBundle, whose
	/// own fields travel nested under key 6 (ReadAndCreate picks the class by that key).
	/// </summary>
	public class InAppPurchaseTimelineStep : ValvivexItem, DerivedValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string bundle_id = string.Empty;

		[DefaultValue(0)]
		public int countdownBefore = 0;

		[DefaultValue(0)]
		public int duration = 0;

		[DefaultValue(0)]
		public int cooldownAfter = 0;

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public InAppPurchaseTimelineStep() : base(null)
		{
		}

		public InAppPurchaseTimelineStep(ValvivexRoot root) : base(root)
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

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: bundle_id = _input.ReadString(); break;
			case 3: countdownBefore = _input.ReadIntZ(); break;
			case 4: duration = _input.ReadIntZ(); break;
			case 5: cooldownAfter = _input.ReadIntZ(); break;
			case 6: _input.ReadObject(this); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Scans the field headers for a subclass key, then rewinds and reads the whole object into
		/// that subclass; without one the step is a plain InAppPurchaseTimelineStep.
		/// </summary>
		public static InAppPurchaseTimelineStep ReadAndCreate(ProtoInput _input)
		{
			ProtoInput.CheckpointItem _checkpoint = _input.StartCheckPoint();
			InAppPurchaseTimelineStep _item = null;
			while (_item == null)
			{
				int _header = _input.ReadFieldHeader();
				if (_header == 0)
				{
					break;
				}
				switch (_header)
				{
				case 6: _item = new InAppPurchaseTimelineStepBundle(); break;
				default: _input.Skip(); break;
				}
			}
			if (_item == null)
			{
				_item = new InAppPurchaseTimelineStep();
			}
			_input.RestoreCheckpoint(_checkpoint);
			_input.ReadObject(_item);
			return _item;
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (!string.IsNullOrEmpty(bundle_id)) { _output.Write(2, bundle_id); }
			if (countdownBefore != 0) { _output.WriteZ(3, countdownBefore); }
			if (duration != 0) { _output.WriteZ(4, duration); }
			if (cooldownAfter != 0) { _output.WriteZ(5, cooldownAfter); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}

using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A step of a bundle timeline, with its countdown, duration and cooldown in seconds.
	/// </summary>
	public class InAppPurchaseTimelineStep : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue(null)]
		public InAppPurchaseTimelineStepBundle bundle = null;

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

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: bundle = (InAppPurchaseTimelineStepBundle)_input.ReadObject(typeof(InAppPurchaseTimelineStepBundle)); break;
			case 3: countdownBefore = _input.ReadIntZ(); break;
			case 4: duration = _input.ReadIntZ(); break;
			case 5: cooldownAfter = _input.ReadIntZ(); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (bundle != null) { _output.Write(2, bundle); }
			if (countdownBefore != 0) { _output.WriteZ(3, countdownBefore); }
			if (duration != 0) { _output.WriteZ(4, duration); }
			if (cooldownAfter != 0) { _output.WriteZ(5, cooldownAfter); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}

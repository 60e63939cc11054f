/*
 * Holds an id and an array of timeline steps, serialized under keys 1, 2 and 100.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A timed sequence of bundle offers.
	/// </summary>
	public class InAppPurchaseTimeline : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		public InAppPurchaseTimelineStep[] steps = new InAppPurchaseTimelineStep[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public InAppPurchaseTimeline() : base(null)
		{
		}

		public InAppPurchaseTimeline(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			// Each step is created by InAppPurchaseTimelineStep.ReadAndCreate rather than from the
			// declared type alone.
			case 2: steps = (InAppPurchaseTimelineStep[])_input.ReadObjects(typeof(InAppPurchaseTimelineStep), InAppPurchaseTimelineStep.ReadAndCreate); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			// An empty steps array is still written, since only null is tested.
			if (steps != null) { _output.Write(2, steps); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}

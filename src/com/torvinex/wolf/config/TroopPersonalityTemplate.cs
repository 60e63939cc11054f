/*
 * Holds a list of speech bubble groups plus extensions, read under keys 1 and 100 and written back
 * whenever the arrays are non-null.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// What a troop says: the speech bubble groups it picks its lines from.
	/// </summary>
	public class TroopPersonalityTemplate : ValvivexItem
	{
		public SpeechBubbleGroupTemplate[] speechBubbleGroups = new SpeechBubbleGroupTemplate[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public TroopPersonalityTemplate() : base(null)
		{
		}

		public TroopPersonalityTemplate(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			// The groups are nested objects read as SpeechBubbleGroupTemplate rather than ids, so
			// no GameConfig lookup is involved.
			case 1: speechBubbleGroups = (SpeechBubbleGroupTemplate[])_input.ReadObjects(typeof(SpeechBubbleGroupTemplate)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// An empty array still writes key 1; only null is skipped.
			if (speechBubbleGroups != null) { _output.Write(1, speechBubbleGroups); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}

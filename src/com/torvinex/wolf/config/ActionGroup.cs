/*
 * Holds a named list of ActionItem entries as config data and reads and writes them by field
 * number: 1 for id, 2 for the items and 100 for extension pairs.
 */
using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A named group of action items; each item runs its actions when its own requirement holds.
	/// </summary>
	public class ActionGroup : ValvivexItem
	{
		[DefaultValue("")]
		public string id = string.Empty;

		public ActionItem[] actionItems = new ActionItem[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		public ActionGroup() : base(null)
		{
		}

		public ActionGroup(ValvivexRoot root) : base(root)
		{
		}

		/// <summary>
		/// Keys other than 1, 2 and 100 are skipped and so are dropped when the item is written
		/// again. A repeated key replaces the earlier value.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: id = _input.ReadString(); break;
			case 2: actionItems = (ActionItem[])_input.ReadObjects(typeof(ActionItem)); break;
			case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// An empty id is left out and reads back as the empty initializer.
			if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
			if (actionItems != null) { _output.Write(2, actionItems); }
			if (extensions != null) { _output.Write(100, extensions); }
		}
	}
}

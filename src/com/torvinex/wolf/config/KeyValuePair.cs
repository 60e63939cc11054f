using System.ComponentModel;
using JsonFx.Json;
using valvivex;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A string key with a string value, such as an analytics parameter or an animation alias.
	/// </summary>
	public class KeyValuePair : ValvivexItem
	{
		[DefaultValue("")]
		public string key = string.Empty;

		[DefaultValue("")]
		public string value = string.Empty;

		public KeyValuePair() : base(null)
		{
		}

		public KeyValuePair(ValvivexRoot root) : base(root)
		{
		}

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1: key = _input.ReadString(); break;
			case 2: value = _input.ReadString(); break;
			default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(key)) { _output.Write(1, key); }
			if (!string.IsNullOrEmpty(value)) { _output.Write(2, value); }
		}
	}
}

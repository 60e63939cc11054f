using System;

namespace com.torvinex.util
{
	/// <summary>
	/// Marks an enum field as a set of flags, so the editor offers a mask of its values instead of
	/// a single one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class EnumFlagAttribute : Attribute
	{
		public string Name;

		public EnumFlagAttribute()
		{
		}

		public EnumFlagAttribute(string name)
		{
			Name = name;
		}
	}
}

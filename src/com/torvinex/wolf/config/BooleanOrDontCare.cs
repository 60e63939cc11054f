namespace com.torvinex.wolf.config
{
	/// <summary>
	/// A three-way flag: a requirement or selector either wants the flag off, wants it on, or
	/// ignores it.
	/// </summary>
	public enum BooleanOrDontCare : int
	{
		False = 0,
		True = 1,
		DontCare = 2,
	}
}

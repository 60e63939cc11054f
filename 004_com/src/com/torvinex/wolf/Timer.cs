namespace com.torvinex.wolf
{
	/// <summary>
	/// The wolf library's timer name, which the shop category dialog imports (as Timer_) but does
	/// not call; no member is called.
	/// </summary>
	public static class Timer
	{
	}
}

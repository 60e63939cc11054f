namespace com.ea.SA
{
	/// <summary>
	/// The board where the running session is found: the contest screens reach the session's
	/// profile, contests and managers through it.
	/// </summary>
	public static class SessionBlackBoard
	{
		/// <summary>
		/// The running session (made on first use while the application plays).
		/// </summary>
		public static global::Session Instance
		{
			get { return global::Session.Instance; }
		}

		/// <summary>
		/// Whether a session is running.
		/// </summary>
		public static bool Exists
		{
			get { return global::Session.Exists; }
		}
	}
}

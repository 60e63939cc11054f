namespace com.torvinex.utils
{
	/// <summary>
	/// Reads facts about the running build from version strings.
	/// </summary>
	public static class AppUtils
	{
		/// <summary>
		/// The development sprint a version string was made in: its first number ("20.0.8935" is
		/// sprint 20). 0 when the version does not start with a number.
		/// </summary>
		public static int GetSprintName(string version)
		{
			if (string.IsNullOrEmpty(version))
			{
				return 0;
			}
			int end = 0;
			while (end < version.Length && char.IsDigit(version[end]))
			{
				end++;
			}
			int sprint;
			return end > 0 && int.TryParse(version.Substring(0, end), out sprint) ? sprint : 0;
		}
	}
}

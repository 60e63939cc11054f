// Stand-in for OpenIAB (outside code, billing): OpenIAB_Android, the names of the Android stores.
namespace OnePF
{
	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}
}

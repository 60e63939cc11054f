using JsonFx.Json;

namespace com.torvinex.wolf.commands
{
	/// <summary>
	/// The store whose receipt a purchase carries.
	/// </summary>
	public enum StoreType : int 
	{
		UNKNOWN_STORE = 0, 
		GOOGLE_PLAY = 1, 
	}
} // namespace com.torvinex.wolf.commands

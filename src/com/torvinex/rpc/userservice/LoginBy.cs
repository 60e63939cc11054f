using JsonFx.Json;

namespace com.torvinex.rpc.userservice
{
	/// <summary>
	/// The account a login is made with.
	/// </summary>
	public enum LoginBy : int 
	{
		UNKNOWN = 0, 
		DEVICE = 1, 
		GAMECENTER = 2, 
		GOOGLEPLAY = 3, 
		FACEBOOK = 4, 
	}
} // namespace com.torvinex.rpc.userservice

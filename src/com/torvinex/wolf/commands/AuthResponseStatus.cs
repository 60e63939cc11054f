using JsonFx.Json;

namespace com.torvinex.wolf.commands
{
	/// <summary>
	/// OK gives the client a ticket; REJECTED refuses the login.
	/// </summary>
	public enum AuthResponseStatus : int 
	{
		UNKNOWN = 0, 
		OK = 1, 
		REJECTED = 2, 
	}
} // namespace com.torvinex.wolf.commands

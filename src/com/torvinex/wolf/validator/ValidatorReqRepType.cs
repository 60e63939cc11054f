/*
 * Names validator request and reply kinds; Unknown is 0, the default.
 */
using JsonFx.Json;

namespace com.torvinex.wolf.validator
{
	public enum ValidatorReqRepType : int 
	{
		Unknown = 0, 
		ValidateBattle = 1, 
	}
} // namespace com.torvinex.wolf.validator

/*
 * Status values for an abdication request; 0 is the unknown default.
 */
using JsonFx.Json;

namespace com.torvinex.wolf.commands
{
	public enum AbdicateStatus : int 
	{
		UnknownAbdicateStatus = 0, 
		OkAbdicateStatus = 1, 
		NotAllowedAbdicateStatus = 2, 
	}
} // namespace com.torvinex.wolf.commands

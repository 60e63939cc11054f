/// <summary>
/// The buildings of the alliance map that open a screen of their own. The name, lower-cased, makes
/// the building's text key ("alliance-throneroom").
/// </summary>
public enum AllianceMapNodeType
{
	ThroneRoom,
	WarRoom,
	Workshop,
}

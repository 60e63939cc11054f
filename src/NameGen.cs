using UnityEngine;

/// <summary>
/// Makes up names for players and their villages, of two words such as "Silver Hollow", and with a
/// number after them such as "Silver Hollow 27" unless asked not to. A made-up name is a valid
/// player name (PlayerInfo.IsNameValid) once cropped to the length limit.
/// </summary>
public static class NameGen
{
	static readonly string[] firsts = {
		"Amber", "Ashen", "Black", "Bright", "Cinder", "Cold", "Copper", "Crimson", "Dusk", "Ember",
		"Frost", "Golden", "Grey", "Hollow", "Iron", "Ivory", "Lone", "Misty", "North", "Oak",
		"Red", "Rune", "Silver", "Stone", "Storm", "Sun", "Thorn", "Wild", "Winter", "Wolf",
	};

	static readonly string[] seconds = {
		"Bay", "Brook", "Crag", "Crest", "Dale", "Fang", "Fell", "Field", "Ford", "Fort",
		"Gate", "Glen", "Hall", "Haven", "Hill", "Hold", "Hollow", "Keep", "Marsh", "Moor",
		"Peak", "Reach", "Ridge", "Rock", "Shore", "Spire", "Vale", "Watch", "Wood", "Yard",
	};

	public static string MakeName(bool withNumber = true)
	{
		string first = firsts[Random.Range(0, firsts.Length)];
		string second = seconds[Random.Range(0, seconds.Length)];
		while (second == first) {
			second = seconds[Random.Range(0, seconds.Length)];
		}
		string name = first + " " + second;
		if (withNumber) {
			name += " " + Random.Range(1, 100);
		}
		return name;
	}
}

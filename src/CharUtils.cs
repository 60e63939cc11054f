using System.Globalization;

/// <summary>
/// What may be typed into the game's text fields. The Validate methods are UIInput.onValidate
/// checks: they get the text so far, where the character goes and the character, and give back
/// the character to insert, or 0 to refuse it.
/// </summary>
public static class CharUtils
{
	/// <summary>
	/// Names (of players and alliances): letters of any script, digits, and the marks - _ . ' ;
	/// single spaces between words, never at the start.
	/// </summary>
	public static char ValidateNameInput(string text, int charIndex, char addedChar)
	{
		if (char.IsLetterOrDigit(addedChar)) {
			return addedChar;
		}
		switch (addedChar) {
		case '-':
		case '_':
		case '.':
		case '\'':
			return addedChar;
		case ' ':
			bool spaceBefore = charIndex <= 0 || (text != null && charIndex <= text.Length && text[charIndex - 1] == ' ');
			bool spaceAfter = text != null && charIndex < text.Length && text[charIndex] == ' ';
			return spaceBefore || spaceAfter ? (char)0 : addedChar;
		default:
			return (char)0;
		}
	}

	/// <summary>
	/// Free text (messages): anything printable, and line breaks. Control characters are refused,
	/// and so are the halves of characters outside the basic plane (emoji), which the fonts cannot
	/// show.
	/// </summary>
	public static char ValidateBasicInput(string text, int charIndex, char addedChar)
	{
		if (addedChar == '\n') {
			return addedChar;
		}
		if (char.IsControl(addedChar) || char.IsSurrogate(addedChar)) {
			return (char)0;
		}
		return addedChar;
	}

	/// <summary>
	/// The name of the script or kind a character belongs to, e.g. "latin", "cyrillic", "cjk",
	/// "digit", "punctuation"; "other" for the rest.
	/// </summary>
	public static string GetCharacterRangeName(char c)
	{
		if (char.IsDigit(c)) {
			return "digit";
		}
		if (c < 0x80) {
			return char.IsLetter(c) ? "latin" : (char.IsWhiteSpace(c) ? "space" : "punctuation");
		}
		if (c >= 0x00C0 && c <= 0x024F) {
			return "latin";
		}
		if (c >= 0x0370 && c <= 0x03FF) {
			return "greek";
		}
		if (c >= 0x0400 && c <= 0x052F) {
			return "cyrillic";
		}
		if (c >= 0x0590 && c <= 0x05FF) {
			return "hebrew";
		}
		if (c >= 0x0600 && c <= 0x06FF) {
			return "arabic";
		}
		if (c >= 0x0E00 && c <= 0x0E7F) {
			return "thai";
		}
		if (c >= 0x1E00 && c <= 0x1EFF) {
			return "latin";
		}
		if (c >= 0x3040 && c <= 0x309F) {
			return "hiragana";
		}
		if (c >= 0x30A0 && c <= 0x30FF) {
			return "katakana";
		}
		if ((c >= 0x4E00 && c <= 0x9FFF) || (c >= 0x3400 && c <= 0x4DBF)) {
			return "cjk";
		}
		if (c >= 0xAC00 && c <= 0xD7AF) {
			return "hangul";
		}
		if (c >= 0xFF00 && c <= 0xFFEF) {
			return "fullwidth";
		}
		switch (char.GetUnicodeCategory(c)) {
		case UnicodeCategory.SpaceSeparator:
			return "space";
		case UnicodeCategory.ConnectorPunctuation:
		case UnicodeCategory.DashPunctuation:
		case UnicodeCategory.OpenPunctuation:
		case UnicodeCategory.ClosePunctuation:
		case UnicodeCategory.InitialQuotePunctuation:
		case UnicodeCategory.FinalQuotePunctuation:
		case UnicodeCategory.OtherPunctuation:
			return "punctuation";
		default:
			return "other";
		}
	}
}

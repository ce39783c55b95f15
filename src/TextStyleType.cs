/// <summary>
/// Named text styles for UI labels.
/// </summary>
public enum TextStyleType
{
	TitleBig,
	TitleContent,
	Text,
	Button,
	BigContent,
	BigButton
}

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// States of the themed header item part that the column header cells paint (the visual style's own numbers).
	/// </summary>
	internal enum HeaderItemState
	{
		Normal = 1,
		Hot = 2,
		Pressed = 3
	}
}

namespace RTF
{
	/// <summary>
    /// RTF Colors.
	/// </summary>
	public enum RtfColor
	{
		/// <summary>
		/// The order must not change, because each position is an index from 0 (Black) to 15
		/// (White) into the colour table.
		/// </summary>
		Black, Maroon, Green, Olive, Navy, Purple, Teal, Gray,
		Silver, Red, Lime, Yellow, Blue, Fuchsia, Aqua, White
	}
}

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Names a kind of layout control by its type name (for example "PictureControl"), with optional data: the
	/// toolbox parameters when a control is made, or the dragged control itself when the object serves as drag
	/// data (the format is this class's name).
	/// </summary>
	public class LayoutControlType
	{
		private readonly string m_type;
		private readonly object m_data;

		public LayoutControlType(string type)
			: this(type, null)
		{
		}

		public LayoutControlType(string type, object data)
		{
			m_type = type;
			m_data = data;
		}

		public string Type
		{
			get { return m_type; }
		}

		public object Data
		{
			get { return m_data; }
		}
	}
}

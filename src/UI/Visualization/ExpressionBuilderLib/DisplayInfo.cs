/*
 * Holds display item definitions and their prompts in memory. DisplayInfo maps an integer key to a
 * DisplayItemInfo, and each item owns an ordered list of DisplayPromptInfo objects. Items must be
 * added through AddDisplayItem before prompts are attached to them by key through AddPrompt.
 * Scalar fields are set only in constructors and exposed read-only, while the collections are
 * returned as the live Dictionary and List.
 */
using System;
using System.Collections.Generic;

namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
	#region DisplayPromptInfo
	/// <summary>
	/// A prompt of a display item.
	/// </summary>
	public class DisplayPromptInfo
	{
		private int m_DropDownList;
		private string m_Default;
		private string m_Prompt;
		private string m_Description;
		private bool m_LoadDropDown;

		/// <summary>
		/// LoadDropDown arrives as a text flag. Only the exact string "0" gives false, and any
		/// other text, including "false" or null, gives true.
		/// </summary>
		public DisplayPromptInfo(int DropDownList, string Default, string Prompt, string Description, string LoadDropDown)
		{
			m_DropDownList = DropDownList;
			m_Default = Default;
			m_Prompt = Prompt;
			m_Description = Description;
			m_LoadDropDown = LoadDropDown != "0";
		}

		public int DropDownList
		{
			get { return m_DropDownList; }
		}

		public string Default
		{
			get { return m_Default; }
		}

		public string Prompt
		{
			get { return m_Prompt; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		public bool LoadDropDown
		{
			get { return m_LoadDropDown; }
		}
	}
	#endregion

	#region DisplayItemInfo
	/// <summary>
	/// A display item with its prompts.
	/// </summary>
	public class DisplayItemInfo
	{
		private int m_Key;
		private string m_TreePath;
		private string m_DisplayName;
		private string m_Expression;
		private string m_DefaultValue;
		private string m_Description;
		private SIMANObjectIDs m_DefID;
		private List<DisplayPromptInfo> m_Prompts;

		public DisplayItemInfo(int Key, SIMANObjectIDs DefID, string TreePath, string DisplayName, string Expression, string DefaultValue, string Description)
		{
			m_Key = Key;
			m_DefID = DefID;
			m_TreePath = TreePath;
			m_DisplayName = DisplayName;
			m_Expression = Expression;
			m_DefaultValue = DefaultValue;
			m_Description = Description;
			m_Prompts = new List<DisplayPromptInfo>();
		}

		public int Key
		{
			get { return m_Key; }
		}

		public SIMANObjectIDs DefID
		{
			get { return m_DefID; }
		}

		public string TreePath
		{
			get { return m_TreePath; }
		}

		public string DisplayName
		{
			get { return m_DisplayName; }
		}

		public string Expression
		{
			get { return m_Expression; }
		}

		public string DefaultValue
		{
			get { return m_DefaultValue; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		/// <summary>
		/// The internal list itself is returned, so changes made through it are seen by this item.
		/// </summary>
		public List<DisplayPromptInfo> Prompts
		{
			get { return m_Prompts; }
		}

		/// <summary>
		/// Prompts keep insertion order, and nothing checks for duplicates.
		/// </summary>
		public DisplayPromptInfo AddPrompt(int DropDownList, string Default, string PromptText, string Description, string LoadDropDown)
		{
			DisplayPromptInfo prompt = new DisplayPromptInfo(DropDownList, Default, PromptText, Description, LoadDropDown);
			m_Prompts.Add(prompt);
			return prompt;
		}
	}
	#endregion

	#region DisplayInfo
	/// <summary>
	/// Display items keyed by their number.
	/// </summary>
	public class DisplayInfo
	{
		private Dictionary<int, DisplayItemInfo> m_DisplayItems;

		public DisplayInfo()
		{
			m_DisplayItems = new Dictionary<int, DisplayItemInfo>();
		}

		public Dictionary<int, DisplayItemInfo> DisplayItemInfo
		{
			get { return m_DisplayItems; }
		}

		/// <summary>
		/// Key is parsed with Convert.ToInt32, so "12" finds item 12. Non-numeric text throws
		/// FormatException, a null string becomes 0, and an absent key throws KeyNotFoundException.
		/// </summary>
		public DisplayItemInfo GetDisplayInfo(string Key)
		{
			return m_DisplayItems[Convert.ToInt32(Key)];
		}

		public DisplayItemInfo GetDisplayInfo(int Key)
		{
			return m_DisplayItems[Key];
		}

		/// <summary>
		/// The module definition name is resolved through Utility.NameToSimanObjectID before
		/// storing. Dictionary.Add throws ArgumentException if Key is already present, so each key
		/// can be added only once.
		/// </summary>
		public DisplayItemInfo AddDisplayItem(string ModDefName, string TreePath, string DisplayName, string Expression, string DefaultValue, string Description, int Key)
		{
			SIMANObjectIDs defID = Utility.NameToSimanObjectID(ModDefName);
			DisplayItemInfo item = new DisplayItemInfo(Key, defID, TreePath, DisplayName, Expression, DefaultValue, Description);
			m_DisplayItems.Add(Key, item);
			return item;
		}

		/// <summary>
		/// The item must already exist under Key, otherwise the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public void AddPrompt(int Key, int DropDownList, string Default, string Prompt, string Description, string LoadDropDown)
		{
			m_DisplayItems[Key].AddPrompt(DropDownList, Default, Prompt, Description, LoadDropDown);
		}
	}
	#endregion
}

using System.Collections.Generic;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Editors;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena3D.Design;
using ELDENIA.Arena.UI.Services.Visualization;
using Container = ELDENIA.Arena3D.Design.Container;
using Control = ELDENIA.Arena3D.Design.Control;
using Panel = ELDENIA.Arena3D.Design.Panel;
using Visualization = ELDENIA.Arena3D.Design.Visualization;

namespace ELDENIA.Arena.Logic
{
    /// <summary>
    /// Dashboard business logic
    /// </summary>
    [BusinessClassAttribute("ELDENIA.Arena3D.Design.Dashboard")]
	public class BCDashboard : BCExplorerBase, IDataSourceItem, IProjectValidation
   {
		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="obj">dashboard</param>
		public BCDashboard(Dashboard obj) : this(new DataMemberInfo(obj))
		{
		}

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="data">dashboard</param>
		public BCDashboard(DataMemberInfo data) : base(data)
		{
		}

		/// <summary>
		/// Gets the dashboard object created around this object
		/// </summary>
		public new Dashboard Data
		{
			get
			{
				return(Dashboard)base.Data;
			}
		}

		/// <summary>
		/// Gets the list of BC children
		/// </summary>
		/// <returns>Returns the children of type BCExplorerBase</returns>
		public override BCExplorerBase[] GetChildren()
		{
			return(null);
		}

		/// <summary>
		/// Gets the explorer root - this is a BC root
		/// </summary>
		/// <returns>Returns the explorer root</returns>
		public override BCExplorerRootBase GetContextRoot()
		{
			VDCDashboardRoot root = new VDCDashboardRoot(Data);
			return new BCDashboardRoot(root);
		}

		/// <summary>
		/// Gets the explorer ID
		/// </summary>
		public override string ExplorerID
		{
			get
			{
				return "DocumentExplorerToolWindow";
			}
		}

		/// <summary>
		/// Gets the IconKey
		/// </summary>
		public override string IconKey
		{
			get
			{
				return "dashboard";
			}
		}

		/// <summary>
		/// IsRenameEnabled
		/// </summary>
		public override bool IsRenameEnabled
		{
			get
			{
				return IsStatusValid && IsEditable;
			}
		}

		/// <summary>
		/// Rename DataObject
		/// </summary>
		/// <param name="info">RenameInfo</param>
		/// <returns>bool</returns>
		public override bool Rename(RenameInfo info)
		{
			Data.Name = info.NewName;
			// The setter may adjust the requested name, so the value actually stored is written
			// back for the caller to display.
			info.NewName = Data.Name;
			return true;
		}

		/// <summary>
		/// Enables/Disables Delete
		/// </summary>
		public override bool IsDeleteEnabled
		{
			get
			{
				return IsStatusValid && IsEditable;
			}
		}

		/// <summary>
		/// Delete ability
		/// </summary>
		/// <param name="info">DeleteInfo</param>
		/// <returns>bool</returns>
		public override bool Delete(DeleteInfo info)
		{
			// The dashboard is removed before the notification lists are built, and the owning
			// visualization is refreshed so the explorer drops the deleted node.
			Data.Remove();
			info.DeleteNotificationList = new BCObjectBase[]{this};
			info.RefreshList = new BCExplorerBase[]{new BCVisualization(Data.Root as Visualization)};
			return true;
		}

		/// <summary>
		/// Help for this task
		/// </summary>
		public override string HelpTopic
		{
			get
			{
				return "Dashboard_Basics.htm";
			}
		}

		/// <summary>
		/// Whether this type is currently editable
		/// </summary>
		protected virtual bool IsEditable
		{
			get
			{
				// Editing requires the document edit mode to be stopped, the simulation to be
				// stopped and the Edgtr.Inst.Niedu flag to be set; all three must hold.
				return GetEditMode(CDataAccessServiceProvider.Instance.DocumentPort.DocumentEditMode)==EditMode.Stopped && ArenaServiceProvider.Instance.IsSimulationStopped() && Edgtr.Inst.Niedu;
			}
		}

		#region Returns graphic files that are referenced from this dashboard
		/// <summary>
		/// Gets all graphic files that are used by controls in this Dashboard
		/// </summary>
		/// <returns>Array of used graphic files (absolute paths)</returns>
		public string[] GetUsedGraphicFiles()
		{
			List<string> files = new List<string>();

			// Get layout of currently active dashboard editor (if any)
			DashboardEditor editor = EditorWindowsServiceProvider.Instance.EditorWindows[this] as DashboardEditor;
			if (editor == null)
			{
				// Get the image file references without editor (this is valid for runtime projects)
				if (Data.Layout != null)
				{
					GetGraphicFileReferencesFromPanel(Data.Layout, ref files);
				}
			}
			else
			{
				// Get the image file references from the loaded editor
				if (editor.Panel != null)
				{
					foreach (LayoutControl control in editor.Panel.AllControls)
					{
						if (control.Properties is PictureControlProperties)
						{
							PictureControlProperties pictureProperties = (PictureControlProperties)control.Properties;
							string file = pictureProperties.ImageResource;
							if (!string.IsNullOrEmpty(file))
							{
								files.Add(file);
							}
						}
					}
				}
			}

			return files.ToArray();
		}

		/// <summary>
		/// Recursive method that navigates a Dashboard panel structure and extracts references to the used graphic files
		/// </summary>
		/// <param name="panel">The panel which is currently under investigation</param>
		/// <param name="files">The reference to the list of found graphic files</param>
		private void GetGraphicFileReferencesFromPanel(Panel panel, ref List<string> files)
		{
			// A panel holds either a single control or a container with up to two child panels; a
			// control ends the recursion at that branch.
			if (panel.Component is Control)
			{
				GetGraphicFileReferencesFromControl((Control)panel.Component, ref files);
				return;
			}
			
			if (panel.Component is Container)
			{
				Container container = (Container)panel.Component;
				if (container.Panel1 != null)
				{
					GetGraphicFileReferencesFromPanel(container.Panel1, ref files);
				}
				if (container.Panel2 != null)
				{
					GetGraphicFileReferencesFromPanel(container.Panel2, ref files);
				}
			}
		}

		/// <summary>
		/// Extracts the file references from a (dashboard) control that references a graphic
		/// </summary>
		/// <param name="control">The dashboard control that is checked for graphic file references</param>
		/// <param name="files">The reference to the list of found graphic files</param>
		private void GetGraphicFileReferencesFromControl(Control control, ref List<string> files)
		{
			// A picture control's property bag is the XML of PictureControlProperties; the image
			// is its PictureBox/FileName element, and an empty one yields no file.
			if (control.Type == "PictureControl")
			{
				System.Xml.XmlDocument document = new System.Xml.XmlDocument();
				document.XmlResolver = null;
				document.LoadXml(control.PropertyBag);
				System.Xml.XmlNode node = document.SelectSingleNode("//PictureBox/FileName");
				if (node != null && !string.IsNullOrEmpty(node.InnerText))
				{
					files.Add(node.InnerText);
				}
			}
		}
		#endregion // Returns graphic files that are referenced from this dashboard

		#region IDataSourceItem Members

		/// <summary>
		/// Creates and returns a data item to use in any drag and drop operation
		/// </summary>
		/// <returns>The newly created data item (instance of <see cref="DataItem"/></returns>
		public DataItem CreateDataItem()
		{
			DataItem data = DtoHelper.CreateDataItem(this);
			data.DataType = DataItemType.Dashboard;
			data.DataID = Data.ID;
			data.Data = Data.CreateXferString();

			return data;
		}


		/// <summary>
		/// Gets the drag and drop effects that should be used
		/// </summary>
		/// <returns>The drag and drop effects flags</returns>
		public DragDropEffects GetSourceEffects()
		{
			if (IsEditable)
			{
				return DragDropEffects.Copy;
			}

			return DragDropEffects.None;
		}

		#endregion

		#region IProjectValidation Members

		/// <summary>
		/// Validates the panel structure and the controls of the dashboard in design mode
		/// </summary>
		/// <param name="scope">The validation scope</param>
		/// <param name="items">The messages to add the resulting list items to</param>
		/// <returns>True if the dashboard is valid</returns>
		public bool ValidateDesign(ProjectValidationScope scope, ref List<TaskListItemBase> items)
		{
			bool result = true;

			// Layout checks run for every dashboard when the scope is All, otherwise only
			// for dashboards that open automatically.
			if (scope == ProjectValidationScope.All || Data.AutoStart)
			{
				if (Data.Layout != null)
				{
					// Validate the Panel structure including all controls which are organized in the panels
					result &= ValidatePanelDesign(Data.Layout, ref items);
				}
				else
				{
					// Create a warning messages that the dashboard is referencing no layout controls
					items.Add(ValidationHelper.CreateWarning(GetNavigationInfo(ID), "W_DASHBOARD_UNASSIGNED_CONTROL_2", new string[]{Name, "(root)"}));
				}
			}

			return result;
		}


		/// <summary>
		/// Validates auto-starting dashboards by opening them as they would be at runtime
		/// </summary>
		/// <param name="items">The messages to add the resulting list items to</param>
		/// <returns>True if the dashboard is valid</returns>
		public bool ValidateRuntime(ref List<TaskListItemBase> items)
		{
			bool result = true;

			// If the dashboard is set to auto-open as a popup we need to validate it as if it was open
			if (Data.AutoStart)
			{
				// open the DashboardEditor
				EditorWindow editor = EditorWindowsServiceProvider.Instance.OpenEditor(this);
				// Only a dashboard editor can run a runtime validation; any other editor leaves
				// the result true.
				if (editor is DashboardEditor)
				{
					editor.Refresh();
                    result = ((DashboardEditor)editor).Validate(ref items);
				}

				// Expression filtering is switched off after an auto-start dashboard has been
				// opened for validation.
				ArenaServiceProvider.Instance.Visualization.FilterMmfStatusExpressions = false;
			}
			else
			{
				// close the DashboardEditor
				EditorWindowsCollection editors = EditorWindowsServiceProvider.Instance.EditorWindows;
				// The loop runs backwards because closing an editor may remove it from the
				// collection while it is being walked.
				for (int i = editors.Count - 1; i >= 0; i--)
				{
					EditorWindow editor = editors[i];
					// Make sure we close only the dashboard
					if (editor.DataObject != null && editor.DataObject.ID == ID)
					{
						editor.CloseEditor(false);
					}
				}
			}

			return result;
		}


		/// <summary>
		/// Recursive method that validates the panel structure of a dashboard in design mode
		/// </summary>
		/// <param name="panel">The panel to check for valid controls instances</param>
		/// <param name="items">List that will receive the generated messages (warnings and errors)</param>
		/// <returns>True if the panel is valid</returns>
		private bool ValidatePanelDesign(Panel panel, ref List<TaskListItemBase> items)
		{
			bool result = true;

			// Is this panel a control panel?
			if (panel.Component is Control)
			{
				// Validate the design of this control panel
				result = ValidateControlDesign((Control)panel.Component, ref items);
			}
			// Is this panel a container panel?
			else if (panel.Component is Container)
			{
				Container container = (Container)panel.Component;

				// Validate the panel structure of this container (recursive call)
				if (container.Panel1 != null)
				{
					result &= ValidatePanelDesign(container.Panel1, ref items);
				}

				// Validate the panel structure of this container (recursive call)
				if (container.Panel2 != null)
				{
					result &= ValidatePanelDesign(container.Panel2, ref items);
				}
			}
			// Generate a warning that this dashboard contains unused panels (we don't know the name of the panel, so we use the context root)
			else
			{
				// A panel with neither a control nor a container is reported under the dashboard's
				// own ID because it has no ID or name of its own.
				items.Add(ValidationHelper.CreateWarning(GetNavigationInfo(ID), "W_DASHBOARD_UNASSIGNED_CONTROL_2", new string[]{Name, "Container"}));
			}

			return result;
		}

		/// <summary>
		/// Validates a control in design view
		/// </summary>
		/// <param name="control">The control (it's properties) to check for configuration errors / warnings</param>
		/// <param name="items">List that will receive the generated messages (warnings and errors)</param>
		private bool ValidateControlDesign(Control control, ref List<TaskListItemBase> items)
		{
			bool result = true;

			// XPATH nodes where each node can hold an expression in an attribute
			string controlNodesXPath = null;	// e.g. "//ChartProperties/Chart/Series/Series" or "//ChartProperties/Chart/Series/Series/Points/DataPoint" 
			string controlNodeAttributeName = null;	// e.g. "CustomProperties"
			string controlNodeAttributePrefix = null;	// e.g. "expression=" or "="
			// parse entire value of attribute or up to the first ","
			bool controlNodeParseEntireField = true;

			// ScoreBoard cells may be empty without generating a warning
			bool allowEmptyExpressions = false;
         
			switch (control.Type)
			{
				case "ScoreBoardControl":
					// ScoreBoard cells hold their expressions in the attribute 'value'
					controlNodesXPath = "//table/cells/row/cell";
					controlNodeAttributeName = "value";
					controlNodeAttributePrefix = "=";
					// Empty or missing scoreboard cells are allowed, so this flag suppresses the
					// unassigned-expression warning.
					allowEmptyExpressions = true;
					break;

				// Label controls are reported with a warning
				case "LabelControl":
					items.Add(ValidationHelper.CreateWarning(GetNavigationInfo(control.ID), "W_DASHBOARD_UNASSIGNED_CONTROL_2", new string[]{Name, control.Name}));
					break;

				case "RichTextBoxControl":
					// Check for empty (e.g. not inserted/dragged) rich text dashboard controls
					TaskListItemBase item = this.CheckForEmptyTextControl(control);
					if (item != null)
						items.Add(item);
					break;

				// Validate charts in dashboards
				case "HistogramChartControl":
				case "MSPlotChartControl":
					controlNodesXPath = "//ChartProperties/Chart/Series/Series";
					controlNodeAttributeName = "CustomProperties";
					controlNodeAttributePrefix = "expression=";
					// Chart CustomProperties hold several comma-separated entries, so only the
					// text after "expression=" up to the next unescaped comma is taken.
					controlNodeParseEntireField = false;	// special parsing
					break;

				case "LevelChartControl":
				case "MSPieChartControl":
				case "MSColumnChartControl":
				case "MSBarChartControl":
					// the expressions are held by the data points of the series
					controlNodesXPath = "//ChartProperties/Chart/Series/Series/Points/DataPoint";
					controlNodeAttributeName = "CustomProperties";
					controlNodeAttributePrefix = "expression=";
					controlNodeParseEntireField = false;	// special parsing
					break;

				// Check for picture controls without an assigned image
				case "PictureControl":
					TaskListItemBase itemPicture = this.CheckForUnassignedPictureControl(control);
					if (itemPicture != null)
						items.Add(itemPicture);
					break;
			}

			// Validation based on <XPATH> nodes specified with specific attribute name and prefix (box) parsing
			if (controlNodesXPath != null)
			{
				// handle nodes and attributes separately, parse attribute value
				string properties = control.PropertyBag;
				System.Xml.XmlDocument document = new System.Xml.XmlDocument();
				// Clearing the resolver stops external entities and DTDs in the property bag from
				// being fetched while it is parsed.
				document.XmlResolver = null;
				document.LoadXml(properties);
				System.Xml.XmlNodeList nodes = document.SelectNodes(controlNodesXPath);

				// validate available nodes
				if (nodes != null && nodes.Count > 0)
				{
					ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib.ExpressionChecker currentChecker = ValidationHelper.GetExpressionChecker();
					bool expressionWarning = false;
					// The index is 1-based and counts every matched node, including those without
					// an expression, so it follows the node's position in the list.
					int nodeIndex = 1;
					foreach (System.Xml.XmlNode node in nodes)
					{
						System.Xml.XmlNode attribute = node.SelectSingleNode("@"+ controlNodeAttributeName);
						if (attribute != null)
						{
							// parse expression from attribute with predefined prefix
							string testExpression = ParseExpressionString(attribute.Value, controlNodeAttributePrefix, controlNodeParseEntireField);

							if (string.IsNullOrEmpty(testExpression))
							{
                                if (!allowEmptyExpressions)
									expressionWarning = true;
							}
							else
							{

								try
								{
									if (currentChecker != null)
									{
										bool validExpression = currentChecker.CheckExpression(testExpression);
										if (!validExpression)
										{
											// histogram and level charts navigate to the control without an inner index
											int lastIndex = (control.Type == "HistogramChartControl" 
												|| control.Type == "LevelChartControl") ? -1 : nodeIndex;

											// navigate to property for attribute (also for expressions from several listproperties)
											NavigationInfo navInfo = GetNavigationInfo(control.ID, true, lastIndex);
											// The checker reports a 0-based error position; one is
											// added so the message shows a 1-based column.
											items.Add(ValidationHelper.CreateError(navInfo, "E_DASHBOARD_EXPRESSION_ERROR_5", new string[]{Name, control.Name, testExpression, (currentChecker.ErrorStartPos + 1).ToString(), currentChecker.ErrorMessage}));

											result = false;
										}
									}
								}
								catch (System.Exception ex)
								{
									// flag error message to user if an internal error is thrown
									items.Add(ValidationHelper.CreateError(GetNavigationInfo(control.ID), "E_EXPRESSION_CHECKER_FAILED_1", new string[]{ex.Message}));

									result = false;
								}
							}

						}
                        else if (!allowEmptyExpressions)
							expressionWarning = true;

						nodeIndex++;
					}

					// check if an expression was not set
					if (expressionWarning)
						items.Add(ValidationHelper.CreateWarning(GetNavigationInfo(control.ID), "W_DASHBOARD_UNASSIGNED_EXPRESSION_2", new string[] { Name, control.Name }));
				}
			}

			return result;
		}


		/// <summary>
		/// Parses the first expression in the attribute property of the control
		/// </summary>
		/// <param name="sourceField">attribute value holding the expression</param>
		/// <param name="expressionPrefix">Prefix to expression string (e.g. "expression=")</param>
		/// <param name="parseEntireField">True: parse the whole field (e.g. text); False: parse only up to splitter (e.g. ",")</param>
		/// <returns>data source field expression</returns>
		private string ParseExpressionString(string sourceField, string expressionPrefix, bool parseEntireField)
		{
			string expression = null;

			// prefix and field found?
			if (!string.IsNullOrEmpty(sourceField))
			{
				// without prefix the whole string is the expression
				int prefixIndex = 0;
				if (expressionPrefix != null)
				{
					// For whole-field parsing the prefix must sit at the start; for subfield
					// parsing it may appear anywhere, e.g. "a=1,expression=Q1" yields "Q1".
					if (parseEntireField && !sourceField.StartsWith(expressionPrefix))
					{
						prefixIndex = -1;
					}
					else
					{
						prefixIndex = sourceField.IndexOf(expressionPrefix);
					}
				}

				// prefix was found
				if (prefixIndex > -1)
				{
					// exclude the prefix
					int expressionStart = expressionPrefix == null ? 0 : prefixIndex + expressionPrefix.Length;

					int expressionEnd = sourceField.Length;

					// make sure there is at least some value to use with the expression
					if (expressionEnd > expressionStart)
					{
						// do we need to parse the whole field?
						if (parseEntireField)
						{
							expression = sourceField.Substring(expressionStart);
						}
						// do we need only a subfield of the attribute field (not whole field expression)
						else
						{
							// find the attribute delimiter that is not escaped
							int searchStart = expressionStart;
							int delimiterIndex;
							do 
							{
								delimiterIndex = sourceField.IndexOf(",", searchStart);
								// check if we have found the divider sign or skip if it is escaped
								if(delimiterIndex > 0 && sourceField[delimiterIndex-1] == '\\')
								{
									// search from next char on
									searchStart = delimiterIndex + 1;
									delimiterIndex = -1; // do next search
								}
								else
								{
									// Moving the search start to the end stops the loop once an
									// unescaped comma is found or none is left.
									searchStart = expressionEnd;  // stops the search
								}
							}
							while (delimiterIndex == -1 && searchStart < expressionEnd);

							if (delimiterIndex > -1)
							{
								expression = sourceField.Substring(expressionStart, delimiterIndex - expressionStart);
							}
							else
							{
								expression = sourceField.Substring(expressionStart);
							}
                           
							// unescape ',' characters
							if (expression != null)
							{
								expression = expression.Replace("\\,", ",");
							}
						}
					}
				}

				// remove an escaped '=' prefix
				if (expression != null && expression.StartsWith(@"\="))
				{
					expression = expression.Substring(@"\=".Length);
				}
			}

			return expression;
		}

		/// <summary>
		/// Validates whether an empty rich text box control is used in design
		/// </summary>
		/// <param name="control">Dashboard control</param>
		/// <returns>Warning or null</returns>
		private TaskListItemBase CheckForEmptyTextControl(Control control)
		{
			TaskListItemBase item = null;
			if (control.Type == "RichTextBoxControl")
			{
				System.Xml.XmlDocument document = new System.Xml.XmlDocument();
				document.XmlResolver = null;
				document.LoadXml(control.PropertyBag);
				System.Xml.XmlNode node = document.SelectSingleNode("//textbox/text");
				if (node != null && string.IsNullOrEmpty(node.InnerXml))
				{
					item = ValidationHelper.CreateWarning(GetNavigationInfo(control.ID), "W_DASHBOARD_UNDEFINED_TEXT_2", new string[] { Name, control.Name });
				}
				document = null;
			}
			return item;
		}

        /// <summary>
        /// Validates whether an empty image control is used in design
        /// </summary>
        /// <param name="control">Dashboard control</param>
        /// <returns>Warning or null</returns>
        private TaskListItemBase CheckForUnassignedPictureControl(Control control)
        {
            TaskListItemBase item = null;
            if (control.Type == "PictureControl")
            {
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(control.PropertyBag);
                System.Xml.XmlNode node = document.SelectSingleNode("//PictureBox/FileName");
                if (node != null && string.IsNullOrEmpty(node.InnerXml))
                {
                    item = ValidationHelper.CreateWarning(GetNavigationInfo(control.ID), "W_DASHBOARD_UNASSIGNED_IMAGE_2", new string[] { Name, control.Name });
                }
                document = null;
            }
            return item;
        }

		/// <summary>
		/// Gets the <see cref="NavigationInfo" /> for a specific object in the context of the <see cref="BCDashboard" />.
		/// </summary>
		/// <param name="dataObjectID">Guid string denoting the object in the context of the Dashboard.</param>
		/// <returns>Returns the NavigationInfo constructed for the specified child object.</returns>
		private NavigationInfo GetNavigationInfo(string dataObjectID)
		{
			return GetNavigationInfo(dataObjectID, false, -1);
		}

		/// <summary>
		/// Gets the <see cref="NavigationInfo" /> for a specific object in the context of the <see cref="BCDashboard" />.
		/// </summary>
		/// <param name="dataObjectID">Guid string denoting the object in the context of the Dashboard.</param>
		/// <param name="navigateInControl">If false: the control DataObject is navigated
		///                                 If true: an inner list index segment is added</param>
		/// <param name="innerControlNavigationIndex">>=0 and navigateInControl: inner list index used in the NavigationInfo</param>
		/// <returns>Returns the NavigationInfo constructed for the specified child object.</returns>
		private NavigationInfo GetNavigationInfo(string dataObjectID, bool navigateInControl, int innerControlNavigationIndex)
		{
			// The path always runs from the editor to the dashboard to the object, with a third
			// inner-index segment only when navigating within a control.
			NavigationSegment[] segments = new NavigationSegment[navigateInControl ? 3 : 2];
			segments[0] = new NavigationSegment(EditorWindowsServiceProvider.Instance.ID, new NavigationAttribute[] { new NavigationAttribute(NavigationAttributeType.ObjectID, ID) });
			segments[1] = new NavigationSegment(null, new NavigationAttribute[] { new NavigationAttribute(NavigationAttributeType.ObjectID, dataObjectID) });
			if (navigateInControl)
				segments[2] = new NavigationSegment(null, new NavigationAttribute[] { new NavigationAttribute(NavigationAttributeType.InnerListIndex, (innerControlNavigationIndex > -1) ? innerControlNavigationIndex.ToString() : "") });

			return new NavigationInfo(segments, NavigationFailureRule.ShowError);
		}

		#endregion
	}
}

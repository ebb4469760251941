/*
 * A static helper that a validation pass uses to build localized error and warning items, count
 * them, and collect status expressions. BeforeValidationInit must run first. It resets both
 * counters, removes earlier validation items from the task list, starts a fresh LogItems list,
 * clears cached state and binds m_StatusExpressions to the current visualization. During the pass,
 * CreateError and CreateWarning look up message text by key through GetMessage, and
 * RegisterStatusExpression(s) append to the bound list. ShowLogItemsInTaskList publishes LogItems,
 * and AfterValidationDispose drops the cached checker and expression list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using ELDENIA.ADK.UI.Logging;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Navigation;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib;
namespace ELDENIA.Arena.UI.Visualization
{
	#region ValidationHelper
	/// <summary>
	/// Creates validation errors and warnings and keeps track of status expressions.
	/// </summary>
	public static class ValidationHelper
	{
		public const string DEFAULT_NAMESPACE = "ELDENIA.Arena.UI.Localization.VisCore";

		/// <summary>
		/// Each key's trailing number is the count of format parameters its resource text expects.
		/// GetMessage reads that count from the key itself, so a renamed key must keep a correct
		/// suffix.
		/// </summary>
		public const string E_SCENEOBJECT_BROKEN_BINDING_1 = "E_SCENEOBJECT_BROKEN_BINDING_1";
		public const string E_GLOBALVARIABLE_UNDEFINED_EXPRESSION_1 = "E_GLOBALVARIABLE_UNDEFINED_EXPRESSION_1";
		public const string E_GLOBALVARIABLE_EXPRESSION_ERROR_3 = "E_GLOBALVARIABLE_EXPRESSION_ERROR_3";
		public const string E_LEVEL_UNDEFINED_EXPRESSION_1 = "E_LEVEL_UNDEFINED_EXPRESSION_1";
		public const string E_FLOW_UNDEFINED_EXPRESSION_1 = "E_FLOW_UNDEFINED_EXPRESSION_1";
		public const string E_LEVEL_EXPRESSION_ERROR_3 = "E_LEVEL_EXPRESSION_ERROR_3";
		public const string E_FLOW_EXPRESSION_ERROR_3 = "E_FLOW_EXPRESSION_ERROR_3";
		public const string E_DASHBOARD_EXPRESSION_ERROR_5 = "E_DASHBOARD_EXPRESSION_ERROR_5";
		public const string E_EXPRESSION_CHECKER_FAILED_1 = "E_EXPRESSION_CHECKER_FAILED_1";
		public const string E_VISUALIZATION_SIMULATION_ENGINE_UNINITIALIZED_0 = "E_VISUALIZATION_SIMULATION_ENGINE_UNINITIALIZED_0";
		public const string E_UNEXPECTED_VALIDATION_ERROR_1 = "E_UNEXPECTED_VALIDATION_ERROR_1";
		public const string E_ARENA_FAILURE_0 = "E_ARENA_FAILURE_0";
		public const string E_SCENENODESTATE_INVALID_RANGE_2 = "E_SCENENODESTATE_INVALID_RANGE_2";
		public const string E_SCENENODESTATE_UNDEFINED_VALUE_2 = "E_SCENENODESTATE_UNDEFINED_VALUE_2";

		public const string W_ANIMATEDOBJECT_DEFAULT_TEMPLATE_USE_1 = "W_ANIMATEDOBJECT_DEFAULT_TEMPLATE_USE_1";
		public const string W_SCENENODESTATE_DEFAULT_MESH_USE_2 = "W_SCENENODESTATE_DEFAULT_MESH_USE_2";
		public const string W_SCENENODESTATE_ANIMATION_SPEED_TOO_HIGH_2 = "W_SCENENODESTATE_ANIMATION_SPEED_TOO_HIGH_2";
		public const string W_SCENENODESTATE_OVERLAPPING_TRIGGER_VALUES_2 = "W_SCENENODESTATE_OVERLAPPING_TRIGGER_VALUES_2";
		public const string W_VIEWCONFIG_UNASSIGNED_CAMERA_0 = "W_VIEWCONFIG_UNASSIGNED_CAMERA_0";
		public const string W_DASHBOARD_UNASSIGNED_EXPRESSION_2 = "W_DASHBOARD_UNASSIGNED_EXPRESSION_2";
		public const string W_DASHBOARD_UNASSIGNED_CONTROL_2 = "W_DASHBOARD_UNASSIGNED_CONTROL_2";
		public const string W_DASHBOARD_UNASSIGNED_IMAGE_2 = "W_DASHBOARD_UNASSIGNED_IMAGE_2";
		public const string W_DASHBOARD_UNDEFINED_TEXT_2 = "W_DASHBOARD_UNDEFINED_TEXT_2";
		public const string W_VISUALIZATION_PLAYBACK_FILE_USE_1 = "W_VISUALIZATION_PLAYBACK_FILE_USE_1";
		/// <summary>
		/// This key has no numeric suffix, so GetMessage does not format its text and ignores any
		/// parameters passed.
		/// </summary>
		public const string W_OPTQUEST_DEMOVERSION = "W_OPTQUEST_DEMOVERSION";
		public const string W_STATICOBJECT_GRAPHICFILE_LOAD_2 = "W_STATICOBJECT_GRAPHICFILE_LOAD_2";
		public const string W_ANIMATECOBJECT_GRAPHICFILE_LOAD_2 = "W_ANIMATECOBJECT_GRAPHICFILE_LOAD_2";

		/// <summary>
		/// These are reset only by BeforeValidationInit, and each CreateError or CreateWarning call
		/// adds one.
		/// </summary>
		public static int CounterOfErrors;
		public static int CounterOfWarnings;

		/// <summary>
		/// Created when the class is first used, loading from the assembly CServiceManager reports,
		/// so that service must be available by then.
		/// </summary>
		private static System.Resources.ResourceManager m_ResourceManager = 
			new System.Resources.ResourceManager("ELDENIA.Arena.UI.Localization.VisCore.DesignValidation.ValidationMessages", CServiceManager.Instance.ApplicationResourceAssembly);
		private static ExpressionChecker m_ExpressionChecker = null;
		private static bool m_IsExpressionCheckerInitialized;
		private static IStatusExpressions m_StatusExpressions;

		/// <summary>
		/// This class never adds to the list itself. ShowLogItemsInTaskList does nothing while it
		/// is null or empty.
		/// </summary>
		public static List<TaskListItemBase> LogItems = null;
		#region GetExpressionChecker()
		/// <summary>
		/// Gets the expression checker, creating it on first use.
		/// </summary>
		public static ExpressionChecker GetExpressionChecker()
		{
			// The flag, not a null check, guards creation. The checker is therefore built once per
			// run and rebuilt after AfterValidationDispose clears the flag.
			if (!m_IsExpressionCheckerInitialized)
			{
				var expressionSymbols = ArenaServiceProvider.Instance.GetExpressionSymbols();
				m_ExpressionChecker = new ExpressionChecker(expressionSymbols);
				m_IsExpressionCheckerInitialized = true;
			}

			return m_ExpressionChecker;
		}
		#endregion
		#region CreateError(...)
		/// <summary>
		/// Create an error and increment the error counter
		/// </summary>
		public static ValidationErrorItem CreateError(NavigationInfo navigationInfo, string strDescription)
		{
			// This overload uses strDescription as finished text, with no resource lookup.
			CounterOfErrors++;
			return new ValidationErrorItem(strDescription, navigationInfo);
		}
		/// <summary>
		/// Creates an error based on a key and parameters.
		/// For instance: key: E_SCENEOBJECT_BROKEN_BINDING_1, parameters: node1
		/// </summary>
		/// <param name="key"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static ValidationErrorItem CreateError(NavigationInfo navigationInfo, string key, params string[] parameters)
		{
			string errorMessage = GetMessage(key, parameters);
			CounterOfErrors++;
			return new ValidationErrorItem(errorMessage, navigationInfo);
		}
		#endregion
		#region CreateWarning()
		/// <summary>
		/// Creates a warning based on a key and parameters.
		/// For instance: key: W_ANIMATEDOBJECT_DEFAULT_TEMPLATE_USE_1, parameters: node1
		/// </summary>
		/// <param name="key"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static ValidationWarningItem CreateWarning(NavigationInfo navigationInfo, string key, params string[] parameters)
		{
			string warningMessage = GetMessage(key, parameters);
			CounterOfWarnings++;
			return new ValidationWarningItem(warningMessage, navigationInfo);
		}
		#endregion
		#region GetMessage(...)
		/// <summary>
		/// Example: E_LEVEL_EXPRESSION_ERROR_3 has suffix 3, so its resource text is formatted with
		/// the parameters. A key with no resource is reported and returned, unformatted, as the
		/// message itself.
		/// </summary>
		private static string GetMessage(string key, params string[] parameters)
		{
			string message = m_ResourceManager.GetString(key);
			if (string.IsNullOrEmpty(message))
			{
				CReports.ReportInfo(string.Format("Missing text resource for message: {0}", key), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				message = key;
			}
			else
			{
				int paramCount = 0;
				int lastUnderscore = key.LastIndexOf("_");
				// Keys without an underscore or ending in one leave paramCount at 0. A non-numeric
				// suffix also leaves it at 0, because the conversion exception is swallowed.
				if (lastUnderscore > -1 && lastUnderscore < key.Length - 1)
				{
					try
					{
						paramCount = System.Convert.ToInt32(key.Substring(lastUnderscore + 1));
					}
					catch
					{ }
				}
				// A suffix of 0, such as E_ARENA_FAILURE_0, skips formatting, so braces in that
				// text stay literal.
				if (paramCount > 0)
				{
					// The report is informational only. Formatting still runs, and string.Format
					// throws if the text uses an index the array lacks.
					if (parameters == null || parameters.Length < paramCount)
					{
						CReports.ReportInfo(string.Format("Missing 1 or more parameters for message: {0}", key),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					message = string.Format(message, parameters);
				}
			}
			return message;
		}
		#endregion
		#region ShowLogItemsInTaskList
		/// <summary>
		/// activateTaskListWindow only brings the tool window forward, and items are added either
		/// way. LogItems is not cleared here.
		/// </summary>
		public static void ShowLogItemsInTaskList(bool activateTaskListWindow)
		{
			if (LogItems != null && LogItems.Count > 0)
			{
				if (activateTaskListWindow)
				{
					TaskListControl.Instance.ActivateTool(true);
				}
				TaskListControl.Instance.LogManager.AddItemRange(LogItems.ToArray());
			}
		}
		#endregion

		public static void BeforeValidationInit()
		{
			CounterOfErrors = 0;
			CounterOfWarnings = 0;

			ILogManager logManager = ELDENIA.ADK.UI.ToolWindows.TaskListControl.Instance.LogManager;
			// The loop walks backward so that removing at index does not shift entries still to be
			// visited. Log items of other types are kept.
			for (int index = logManager.Items.Count - 1; index >= 0; index--)
			{
				LogItemBase logitem = logManager.Items[index];
				if (logitem is ValidationErrorItem || logitem is ValidationWarningItem)
					logManager.RemoveItem(index);
			}

			LogItems = new List<TaskListItemBase>();

			// Clearing the checker here makes the next GetExpressionChecker call build a new one
			// from the current symbols.
			AfterValidationDispose();

			VisualizationObject visualization = ArenaServiceProvider.Instance.Visualization;
			if (visualization == null)
			{
				// Counters and the task list are already reset when this throws, and
				// m_StatusExpressions stays null.
				throw new NullReferenceException("unable to validate the model \"" + ArenaServiceProvider.Instance.SimulationModelFile + "\"");
			}

			// Later registrations go to whatever list this property returns.
			m_StatusExpressions = visualization.StatusExpressions;
		}

		public static void AfterValidationDispose()
		{
			m_ExpressionChecker = null;
			m_IsExpressionCheckerInitialized = false;
			m_StatusExpressions = null;
		}

		/// <summary>
		/// Compares case-sensitively against every entry. Returns false for a duplicate or when no
		/// list is bound, and true only when the expression was appended.
		/// </summary>
		public static bool RegisterStatusExpression(string expr)
		{
			if (m_StatusExpressions != null)
			{
				for (int i = 0; i < m_StatusExpressions.Count; i++)
				{
					if (string.Compare(m_StatusExpressions[i], expr, false) == 0)
					{
						return false;
					}
				}

				m_StatusExpressions.Add(expr);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike the single version, this adds the whole array without any duplicate check. It
		/// returns true whenever a list is bound.
		/// </summary>
		public static bool RegisterStatusExpressions(string[] exprs)
		{
			if (m_StatusExpressions != null)
			{
				m_StatusExpressions.AddRange(exprs);
				return true;
			}

			return false;
		}
	}
#endregion
}

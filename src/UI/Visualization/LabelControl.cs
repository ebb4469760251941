/*
 * Layout control that shows a docked, bordered placeholder label with text from the application
 * resources; clicking the label selects the control itself.
 */
using System.ComponentModel;
using ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.Visualization
{
	public partial class LabelControl : LayoutControl
	{
		public const string ControlId = "LabelControl";

		public LabelControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.label.Text = CServiceManager.Instance.ApplicationResourceReader.GetString("", "LabelControl.label.Text");

			InitProperties(null);
			label.MouseClick += label_MouseClick;

		}

		private void label_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Select();
		}
	}
}

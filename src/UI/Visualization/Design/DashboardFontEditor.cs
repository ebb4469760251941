/*
 * A design-time property grid editor that edits a DashboardFont through a modal font dialog.
 * EditValue accepts either a DashboardFont or a PGWStruct whose Instance is one. It copies that
 * font into a FontDialog kept for reuse across calls, and on OK writes the chosen font back into
 * the same object. The incoming value is returned unchanged, so the edit takes effect by mutating
 * the object rather than by replacing the property value.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Drawing.Design;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization.Design
{
	public class DashboardFontEditor : UITypeEditor
	{
		/// <summary>
		/// The font dialog is kept as a member so it is created only once.
		/// </summary>
		private FontDialog fontDialog;

		#region CTOR

		/// <summary>
		/// Default constructor.
		/// </summary>
		public DashboardFontEditor()
		{
		}

		#endregion

		#region Overriden Methods

		/// <summary>
		/// Returns the incoming value on every path. The editor service is only checked for
		/// presence, and without it no dialog is shown.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (provider != null)
			{
				IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				if (edSvc != null)
				{
					// Dialog options are set once, on first creation. Later calls reuse the
					// instance, and its font is overwritten below before each showing.
					if (fontDialog == null)
					{
						fontDialog = new FontDialog();
						fontDialog.ShowApply = false;
						fontDialog.ShowColor = false;
						fontDialog.AllowVerticalFonts = false;
					}
                    DashboardFont dashboardFont = null;
                    if (value is DashboardFont)
                    {
                        dashboardFont = (DashboardFont)value;
                    }
                    else if (value is PGWStruct)
                    {
                        // Any other value type, or a PGWStruct whose Instance is not a
                        // DashboardFont, leaves dashboardFont null and skips the dialog.
                        dashboardFont = ((PGWStruct)value).Instance as DashboardFont;
                    }

                    if (dashboardFont != null)
					{
						fontDialog.Font = dashboardFont.Font;
						
						// cache the focused window so the focus can be restored
						// to this window when the dlg has been closed.
						IntPtr focused = UnsafeNativeMethods.GetFocus();
						// The finally block restores focus even if ShowDialog throws. A zero
						// handle means nothing had focus, so there is nothing to restore.
						try
						{
							if (DialogResult.OK == fontDialog.ShowDialog())
							{
                                dashboardFont.Font = fontDialog.Font;
							}
						}
						finally
						{
							if (focused != IntPtr.Zero)
							{
								UnsafeNativeMethods.SetFocus(new System.Runtime.InteropServices.HandleRef(null, focused));
							}
						}
					}
				}
			}
			return value;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// Modal makes the property grid offer an ellipsis button that invokes EditValue.
			return UITypeEditorEditStyle.Modal;
		}

		#endregion
	}
}

/*
 * Exposes a text box control's appearance and content to the property grid, and saves or restores
 * them as a small XML fragment. Each property setter records an undoable action. It captures the
 * old value and a root path, then History.DoAction runs a do delegate and an undo delegate. Each
 * delegate finds the control by that path, assigns a value and refreshes the grid, so it acts on
 * whatever control the path resolves to when it runs. GetControlProperties and
 * SetControlProperties handle the same elements in the same fixed order, and the reader depends on
 * that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;
using System.Drawing.Drawing2D;

namespace ELDENIA.Arena.UI.Visualization
{
	/// <summary>
	/// Controls properties exposed to property explorer for the RichTextBoxControl
	/// </summary>
	[PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Textbox.TextboxControlProperties")]
	public class TextboxControlProperties : DashboardControlProperties
	{
		/// <summary>
		/// The members below repeatedly treat Parent as a TextboxControl, which matches this
		/// constructor's parameter type.
		/// </summary>
		public TextboxControlProperties(TextboxControl parent)
			: base(parent)
		{
		}

		#region LayoutControlProperties

		/// <summary>
		/// Only rich text box properties can be converted into these.
		/// </summary>
		public override bool CanConvertFrom(LayoutControlProperties properties)
		{
			return (properties is RichTextBoxControlProperties);
		}

		/// <summary>
		/// The base conversion runs first. Then the back colour, border settings and raw text are
		/// copied, with the raw text becoming the format; this relies on Parent being a
		/// TextboxControl.
		/// </summary>
		protected override void ConvertFromCore(LayoutControlProperties properties)
		{
			base.ConvertFromCore(properties);
			var props = properties as RichTextBoxControlProperties;
			if (props != null)
			{
				Parent.BackColor = props.BackColor;
				TextboxControl textbox = Parent as TextboxControl;
				textbox.BorderColor = props.BorderColor;
				textbox.BorderLineWidth = props.BorderLineWidth;
				textbox.Format = props.RawText;
			}
		}

		/// <summary>
		/// A null or empty layout leaves the control unchanged. ReadElementString reads elements
		/// strictly in sequence after the root start element, so the names must come in the order
		/// GetControlProperties writes them.
		/// </summary>
		public override void SetControlProperties(string layout)
		{
			if (!String.IsNullOrEmpty(layout))
			{
				// Any exception, such as a missing element or a value that cannot be parsed, is
				// swallowed. Settings applied before the failure keep their new values and the
				// later ones keep their old values.
				try
				{
					XmlTextReader xmlReader = new XmlTextReader(new StringReader(layout));
					// A null XmlResolver keeps the reader from resolving external resources such
					// as DTDs.
					xmlReader.XmlResolver = null;
					xmlReader.ReadStartElement();
					Parent.BackColor = ColorTranslator.FromHtml(xmlReader.ReadElementString("backColor"));
					Parent.ForeColor = ColorTranslator.FromHtml(xmlReader.ReadElementString("foreColor"));
					// Font size is parsed with the invariant culture to match how it is written.
					// The style text, such as "Bold, Italic", is parsed back into FontStyle flags.
					Parent.Font = new Font(xmlReader.ReadElementString("fontName"),
						float.Parse(xmlReader.ReadElementString("fontSize"), CultureInfo.InvariantCulture),
						(FontStyle)System.Enum.Parse(typeof(FontStyle),
							xmlReader.ReadElementString("fontStyle")));
					TextboxControl textbox = Parent as TextboxControl;
					textbox.Format = xmlReader.ReadElementString("format");
					textbox.BorderColor = ColorTranslator.FromHtml(xmlReader.ReadElementString("borderColor"));
					// Border width is written and parsed with the current culture, unlike font
					// size.
					textbox.BorderLineWidth = int.Parse(xmlReader.ReadElementString("borderLineWidth"));
					textbox.BorderDashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), xmlReader.ReadElementString("borderDashStyle"));
					textbox.TextAlignment = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), xmlReader.ReadElementString("alignment"));
					xmlReader.ReadEndElement();
					xmlReader.Close();
				}
				catch
				{// do nothing 
				}
			}
		}

		/// <summary>
		/// Writes a "textbox" root element with one child per setting. On any exception, the error
		/// is reported through CReports and null is returned instead of XML.
		/// </summary>
		public override string GetControlProperties()
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				XmlTextWriter writer = new XmlTextWriter(new StringWriter(sb));
				writer.WriteStartElement("textbox");
				writer.WriteElementString("backColor", ColorTranslator.ToHtml(Parent.BackColor));
				writer.WriteElementString("foreColor", ColorTranslator.ToHtml(Parent.ForeColor));
				writer.WriteElementString("fontName", Parent.Font.Name);
				// The invariant culture fixes the decimal separator, for example 10.5 rather than
				// 10,5, so SetControlProperties can read the value back under any culture.
				writer.WriteElementString("fontSize", Parent.Font.Size.ToString(CultureInfo.InvariantCulture));
				// Enum ToString gives names such as "Bold, Italic", which Enum.Parse accepts in
				// SetControlProperties.
				writer.WriteElementString("fontStyle", (Parent.Font.Style).ToString());
				TextboxControl textbox = Parent as TextboxControl;
				writer.WriteElementString("format", textbox.Format);
				writer.WriteElementString("borderColor", ColorTranslator.ToHtml(textbox.BorderColor));
				writer.WriteElementString("borderLineWidth", textbox.BorderLineWidth.ToString());
				writer.WriteElementString("borderDashStyle", textbox.BorderDashStyle.ToString());
				writer.WriteElementString("alignment", textbox.TextAlignment.ToString());
				writer.WriteEndElement();
				writer.Close();
				return sb.ToString();
			}
			catch (Exception ex)
			{
				CReports.ReportError(ex);
			}
			return null;
		}

		#endregion

		#region Public properties

		/// <summary>
		/// The old value is read before DoAction so the undo delegate can restore it. The path is
		/// taken once so both delegates address the same control.
		/// </summary>
		[Category("CatAppearance")]
		public Color BackColor
		{
			get { return Parent.BackColor; }
			set
			{
				Color oldVal = Parent.BackColor;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BackColor = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BackColor = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);
			}
		}

		[Category("CatAppearance")]
		public Color ForeColor
		{
			get { return Parent.ForeColor; }
			set
			{
				Color oldVal = Parent.ForeColor;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.ForeColor = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.ForeColor = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);
			}
		}

		/// <summary>
		/// Shown in the grid as Name, Size, Bold, Italic and Underline sub-items, and edited with
		/// the standard font dialog.
		/// </summary>
		[Category("CatAppearance")]
		[TypeConverter(typeof(PropertiesTypeConverter))]
		[TypeConverterItems("Name", "Size", "Bold", "Italic", "Underline")]
		[Editor(typeof(FontEditor), typeof(UITypeEditor))]
		public Font Font
		{
			get { return Parent.Font; }
			set
			{
				Font oldVal = Parent.Font;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.Font = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.Font = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);
			}
		}

		/// <summary>
		/// Edited through ExpressionEditor, which opens a builder only when ModelReferenceCheck
		/// passes.
		/// </summary>
		[Category("CatBasic")]
		[Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
		public String Expression
		{
			get { return ((TextboxControl)Parent).Expression; }
			set
			{
				string oldVal = Expression;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.Expression = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.Expression = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);					
			}
		}


		/// <summary>
		/// Shown as Text but stored in the control's Format, the same value saved as the "format"
		/// element.
		/// </summary>
		[Category("CatBasic")]
		public String Text
		{
			get { return ((TextboxControl)Parent).Format; }
			set
			{
				string oldVal = ((TextboxControl)Parent).Format;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.Format = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.Format = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);				
			}
		}
			
		/// <summary>
		/// Maps to the control's TextAlignment, which is saved as the "alignment" element.
		/// </summary>
		[Category("CatBasic")]
		public ContentAlignment Alignment
		{
			get { return ((TextboxControl)Parent).TextAlignment; }
			set 
			{
				ContentAlignment oldVal = ((TextboxControl)Parent).TextAlignment;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.TextAlignment = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.TextAlignment = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);		
			}
		}

		/// <summary>
		/// As in the other setters, the do and undo delegates each refresh the grid after assigning
		/// and always return true.
		/// </summary>
		[Category("CatAppearance")]
		public Color BorderColor
		{
			get { return ((TextboxControl)Parent).BorderColor; }
			set 
			{
				Color oldVal = ((TextboxControl)Parent).BorderColor;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BorderColor = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BorderColor = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);		
			}
		}
	
		[Category("CatAppearance")]
		public int BorderLineWidth
		{
			get { return ((TextboxControl)Parent).BorderLineWidth; }
			set 
			{ 
				int oldVal = ((TextboxControl)Parent).BorderLineWidth;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BorderLineWidth = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BorderLineWidth = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);		
			}
		}
		
		/// <summary>
		/// The grid offers only the five listed dash styles, with names from the localized
		/// resource, while SetControlProperties can restore any DashStyle name.
		/// </summary>
		[Category("CatAppearance")]
		[TypeConverter(typeof(CustomEnumConverter))]
		[TypeConverterResource("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Textbox.DashStyleEnumValues", typeof(TextboxControlProperties))]
		[TypeConverterItems(DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot)]
		public DashStyle BorderDashStyle
		{
			get { return ((TextboxControl)Parent).BorderDashStyle; }
			set 
			{
				DashStyle oldVal = ((TextboxControl)Parent).BorderDashStyle;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BorderDashStyle = value;
						control.Properties.Refresh();
						return true;
					},
					s =>
					{
						var control = GetContextByRootPath(path) as TextboxControl;
						control.BorderDashStyle = oldVal;
						control.Properties.Refresh();
						return true;
					}
				);		
			}
		}
	
		#endregion
	
	}
	
	
}

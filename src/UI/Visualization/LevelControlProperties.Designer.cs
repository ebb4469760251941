using System;
using System.Text;
using System.Globalization;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
	[PGWResourceFileAttribute("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.Level.LevelControlProperties")]
	internal class LevelControlProperties : DashboardControlProperties
	{
		protected LevelBar m_control;
		protected Label m_title;


		public LevelControlProperties(LevelControl parent)
			: base(parent)
		{
			m_control = parent.progressBar1;
			m_title = parent.lblTitle;
		}

		#region method

		
		public override string GetControlProperties()
		{
			StringBuilder sb = new StringBuilder();
			XmlTextWriter w = new XmlTextWriter(new StringWriter(sb));

			w.WriteStartElement("level");
			w.WriteElementString("backcolor", ColorTranslator.ToHtml(m_control.BackColor));
			w.WriteElementString("barcolor", ColorTranslator.ToHtml(m_control.Color));
			w.WriteElementString("min", m_control.Minimum.ToString());
			w.WriteElementString("max", m_control.Maximum.ToString());
			w.WriteElementString("value", m_control.Value.ToString());
			w.WriteElementString("direction", m_control.Direction.ToString());
			w.WriteElementString("borderstyle", m_control.BorderStyle.ToString());
			w.WriteElementString("drawaxislabels", m_control.DrawAxisLabels.ToString());
			w.WriteElementString("title", m_title.Text);
			w.WriteElementString("titlesize", m_title.Font.Size.ToString(CultureInfo.InvariantCulture));
			w.WriteEndElement();
			w.Close();

			return sb.ToString();
		}

		public override void SetControlProperties(string layout)
		{
			if (!string.IsNullOrEmpty(layout))
			{
				try
				{
					XmlTextReader r = new XmlTextReader(new StringReader(layout));
					r.ReadStartElement();
					m_control.BackColor = ColorTranslator.FromHtml(r.ReadElementString());
					m_control.Color = ColorTranslator.FromHtml(r.ReadElementString());
					m_control.Minimum = int.Parse(r.ReadElementString());
					m_control.Maximum = int.Parse(r.ReadElementString());
					m_control.Value = int.Parse(r.ReadElementString());
					m_control.Direction = (FillDirection)Enum.Parse(typeof(FillDirection), r.ReadElementString());
					m_control.BorderStyle = (BorderStyles)Enum.Parse(typeof(BorderStyles), r.ReadElementString());
					m_control.DrawAxisLabels = bool.Parse(r.ReadElementString());
					m_title.Text = r.ReadElementString();
					m_title.Font = new Font(m_title.Font.FontFamily, float.Parse(r.ReadElementString(), CultureInfo.InvariantCulture));
					r.ReadEndElement();
					r.Close();
				}
				catch
				{
				}
			}
		}

		#endregion


		#region property

		public Int32 PreviewValue
		{
			get
			{
				return m_control.Value;
			}
			set
			{
				Int32 oldVal = m_control.Value;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Value = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Value = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		[Category("CatAppearance")]
		public Color BackColor
		{
			get
			{
				return m_control.BackColor;
			}
			set
			{
				Color oldVal = m_control.BackColor;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.BackColor = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.BackColor = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		[Category("CatAppearance")]
		public Color BarColor
		{
			get
			{
				return m_control.Color;
			}
			set
			{
				Color oldVal = m_control.Color;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Color = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Color = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		[Category("CatAppearance")]
		public BorderStyles Border
		{
			get
			{
				return m_control.BorderStyle;
			}
			set
			{
				BorderStyles oldVal = m_control.BorderStyle;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.BorderStyle = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.BorderStyle = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		[Category("CatAppearance")]
		public FillDirection Direction
		{
			get
			{
				return m_control.Direction;
			}
			set
			{
				FillDirection oldVal = m_control.Direction;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Direction = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Direction = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		[Category("CatAppearance")]
		public Boolean DrawAxisLabels
		{
			get
			{
				return m_control.DrawAxisLabels;
			}
			set
			{
				Boolean oldVal = m_control.DrawAxisLabels;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.DrawAxisLabels = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.DrawAxisLabels = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

        [Category("CatAppearance")]
        public String Title
        {
            get
            {
                return m_title.Text;
            }
            set
            {
                String oldVal = m_title.Text;
                ActionHistoryPath path = GetRootPath();
                History.DoAction(delegate(ActionState state)
                {
                    LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
                    ctrl.lblTitle.Text = value;
                    ctrl.Properties.Refresh();

                    return true;
                }, delegate(ActionState state)
                {
                    LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
                    ctrl.lblTitle.Text = oldVal;
                    ctrl.Properties.Refresh();

                    return true;
                });
            }
        }

		[Category("CatAppearance")]
		public float TitleSize
		{
			get
			{
				return m_title.Font.Size;
			}
			set
			{
				float oldVal = m_title.Font.Size;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.lblTitle.Font = new Font(ctrl.lblTitle.Font.FontFamily, value);
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.lblTitle.Font = new Font(ctrl.lblTitle.Font.FontFamily, oldVal);
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		public Int32 Minimum
		{
			get
			{
				return m_control.Minimum;
			}
			set
			{
				Int32 oldVal = m_control.Minimum;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Minimum = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Minimum = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		public Int32 Maximum
		{
			get
			{
				return m_control.Maximum;
			}
			set
			{
				Int32 oldVal = m_control.Maximum;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Maximum = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.progressBar1.Maximum = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		[Category("CatBasic")]
		[Editor(typeof(ExpressionEditor), typeof(UITypeEditor))]
		public string Expression
		{
			get
			{
				return ((LevelControl)this.Parent).Expression;
			}
			set
			{
				String oldVal = this.Expression;
				ActionHistoryPath path = GetRootPath();
				History.DoAction(delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.Expression = value;
					ctrl.Properties.Refresh();

					return true;
				}, delegate(ActionState state)
				{
					LevelControl ctrl = (LevelControl)GetContextByRootPath(path);
					ctrl.Expression = oldVal;
					ctrl.Properties.Refresh();

					return true;
				});
			}
		}

		#endregion
	}
}

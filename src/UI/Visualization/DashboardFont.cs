using ADK = ELDENIA.ADK.UI;
using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using ELDENIA.Arena.UI.Visualization.Design;
using ELDENIA.ADK.UI.ToolWindows;

namespace ELDENIA.Arena.UI.Visualization
{
    #region Font Related Code

    //Font CLASS
    //Represents a System.Drawing.Font object with a PropertyDescriptor for FontFamilyName.
    //The DashboardFont type editor is used to display the subproperties in the Properties window.
    //In the property grid when the resource property state is set, this Font class is used as an item in the 
    // states collection. Since this wrapper derives from PGWBase, the resource property unit is
    // lazily instantiated. i.e. the subproperties of this wrapper class are realized into resource 
    //  properties only when needed
    [PGWResourceFile("ELDENIA.Arena.UI.Localization.VisCore.Dashboard.DashboardFont")]
    [TypeConverter(typeof(DashboardFontTypeConverter))]
    [Editor(typeof(DashboardFontEditor), typeof(UITypeEditor))]
    public class DashboardFont : PGWBase
    {
        //Font object to work with
        private Func<Font> m_getFont;
        private Action<Font> m_setFont;

        public DashboardFont(Func<Font> getFont, Action<Font> setFont, string ownerDisplayName)
            : base(getFont())
        {
            m_getFont = getFont;
            m_setFont = setFont;
            FormatResourceValues(ownerDisplayName);
        }

        [Browsable(false)]
        public Font Font
        {
            get { return m_getFont(); }
            set { m_setFont(value); }
        }

        //Overriden GetProperties - Returns a collection of Subproperties
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return (Font != null) ? base.GetProperties(attributes) : new PropertyDescriptorCollection(null);
        }

        //Return the units for the Font object
        private string GetGraphicsUnitText(GraphicsUnit units)
        {

            switch (units)
            {
                case GraphicsUnit.World: return "world";
                case GraphicsUnit.Display: return "display";
                case GraphicsUnit.Pixel: return "px";
                case GraphicsUnit.Point: return "pt";
                case GraphicsUnit.Inch: return "in";
                case GraphicsUnit.Document: return "doc";
                case GraphicsUnit.Millimeter: return "mm";
                default: return "";
            }
        }

        //Called by the PropertyGrid to display the value of this Resource Property Unit
        public override string ToString()
        {
            if (Font == null)
                return "(None)";

            return Font.Name +
                   CultureInfo.CurrentCulture.TextInfo.ListSeparator + " " +
                   TypeDescriptor.GetConverter(Font.Size).ConvertToString(null, CultureInfo.CurrentCulture, Font.Size) +
                   GetGraphicsUnitText(Font.Unit) +
                   (Font.Style == FontStyle.Regular ? null : (CultureInfo.CurrentCulture.TextInfo.ListSeparator + " style=" + Font.Style.ToString("G")));
        }

        //**********Subproperties of the Font Class**********
        //FontFamilyName
        [Editor(typeof(FontNameEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FontConverter.FontNameConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Name
        {
            get { return Font.FontFamily.Name; }
            set { Font = new Font(value, Size, Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont); }
        }

        //Font Size
        public float Size
        {
            get { return Font.Size; }
            set { Font = new Font(Name, value, Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont); }
        }

        //Bold style
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Bold
        {
            get { return (Font.Style & FontStyle.Bold) != 0; }
            set
            {
                Font = new Font(Name, Size, value ? Font.Style | FontStyle.Bold : Font.Style & ~FontStyle.Bold,
                    Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            }
        }

        //Italic style
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Italic
        {
            get { return (Font.Style & FontStyle.Italic) != 0; }
            set
            {
                Font = new Font(Name, Size, value ? Font.Style | FontStyle.Italic : Font.Style & ~FontStyle.Italic,
                    Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            }
        }

        //Underlined style
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Underline
        {
            get { return (Font.Style & FontStyle.Underline) != 0; }
            set
            {
                Font = new Font(Name, Size, value ? Font.Style | FontStyle.Underline : Font.Style & ~FontStyle.Underline,
                    Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            }
        }
    }
    #endregion
}

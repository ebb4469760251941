/*
 * Supplies the property-grid conversions and the keyword-completion pieces of an expression
 * editor. The type converters decide whether a property can be expanded, which child properties it
 * shows and in what order, and how dates appear as text. The extension methods turn expression
 * symbols into SenseItem entries, each with an RTF tooltip. ListViewPopup hosts an IntelliList,
 * and the list keeps a drawn focus index beside its selection while handling raw mouse messages
 * itself. Callers fill the list with SenseItem objects and call its Move methods to navigate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ComCtrlsNet;
using ELDENIA.ADK.UI.Visualization;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Expands a property in the grid, showing either all of its value's properties or only the
    /// names listed in a TypeConverterItemsAttribute on that property.
    /// </summary>
    public class PropertiesTypeConverter : FeedbackTypeConverter {

        /// <summary>
        /// The GetPropertiesSupported method returns false if the
        /// specified property (context.PropertyDescriptor) has a
        /// "TypeConverterItemsAttribute" without any items.
        /// </summary>
        /// <param name="context"></param>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
            if (context != null) {
                TypeConverterItemsAttribute itemsAttribute =
                    (TypeConverterItemsAttribute)context.PropertyDescriptor.Attributes[typeof(TypeConverterItemsAttribute)];
                if (itemsAttribute != null) {
                    // Only string entries count, so an attribute whose items are all non-string is
                    // treated the same as one with no items.
                    if (itemsAttribute.Items == null || itemsAttribute.Items.OfType<string>().Count() == 0) {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// This method looks for the TypeConverterItemsAttribute on the property.If it is not found
        ///we just return the properties of the specified object.If it is found then we use the names found
        ///in the TypeConverterItemsAttribute to get the PropertyDescriptors from the specified object
        ///and return them. The properties come back sorted in the same order as the attribute's names.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="value"></param>
        /// <param name="attributes"></param>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes) {
            // When a context is present, the attributes filter is not applied. It is only passed
            // on to the base call when the context is null.
            if (context != null) {
                List<string> propertyNames = new List<string>();
                TypeConverterItemsAttribute itemsAttribute =
                    (TypeConverterItemsAttribute)context.PropertyDescriptor.Attributes[typeof(TypeConverterItemsAttribute)];
                List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
                if (itemsAttribute != null) {
                    // Names on the attribute that the value does not have simply match nothing,
                    // and a name listed twice still adds its descriptor only once.
                    propertyNames.AddRange(itemsAttribute.Items.OfType<string>());
                    foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(value)) {
                        if (propertyNames.Contains(pd.Name))
                            propertyDescriptors.Add(pd);
                    }
                }
                else {
                    PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value);
                    // Keeping every name in TypeDescriptor order makes the later Sort call
                    // preserve that order instead of sorting alphabetically.
                    propertyNames.AddRange(pdc.Transform<PropertyDescriptor, string>(pd => pd.Name));
                    propertyDescriptors.AddRange(pdc.Transform<PropertyDescriptor, PropertyDescriptor>(pd => pd));
                 }
                // PropertyDescriptorCollection.Sort puts the given names first, in the given
                // order. For example, items {"Size","Name"} on a value with Name, Size and Bold
                // yield Size and then Name, and Bold is dropped.
                return new PropertyDescriptorCollection(propertyDescriptors.ToArray()).Sort(propertyNames.ToArray());
            }
            return base.GetProperties(context, value, attributes);
        }
    }

    /// <summary>
    /// Makes a font property expandable only while it actually holds a font, whether the value is a
    /// DashboardFont or a PGWStruct wrapping one.
    /// </summary>
    internal class DashboardFontTypeConverter : PropertiesTypeConverter {

        public DashboardFontTypeConverter() : base() {}

        public override bool GetPropertiesSupported(ITypeDescriptorContext context) {

            if (context != null) {
                // Reads the live value each time, so expandability follows the current font rather
                // than the declared property type.
                object value = context.PropertyDescriptor.GetValue(context.Instance);
                // The wrapped Instance is cast directly, so a PGWStruct holding anything other
                // than a DashboardFont throws InvalidCastException here.
                if (value is PGWStruct) {
                    return ((DashboardFont)(((PGWStruct)value).Instance)).Font != null;
                }
                else if (value is DashboardFont) {
                    return ((DashboardFont)value).Font != null;
                }
            }
            // For any other value type, the decision falls back to the item-attribute check
            // inherited from PropertiesTypeConverter.
            return base.GetPropertiesSupported(context);
        }
    }


    /// <summary>
    /// Displays DateTime values with the current culture's short date and long time patterns, and
    /// shows the unset value as blank.
    /// </summary>
    class DateTimeConverter : System.ComponentModel.DateTimeConverter {
        public override object ConvertTo(
            ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture,
            object value, Type destinationType) {
            if (destinationType == typeof(string)) {
                if (value is DateTime) {
                    DateTime dt = (DateTime)value;
                    // DateTime.MinValue acts as "no date" and appears as an empty cell instead of
                    // year 1.
                    if (dt == DateTime.MinValue) {
                        return string.Empty;
                    }
                    // Uses CurrentCulture regardless of the culture argument. Under en-US the
                    // pattern becomes "M/d/yyyy h:mm:ss tt".
                    System.Globalization.DateTimeFormatInfo fi = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
                    return dt.ToString(fi.ShortDatePattern  + " " + fi.LongTimePattern, System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    static class IntellisenseExtensions {

        /// <summary>
        /// Shows the Undefined data type as "Native" and any other type by its enum name.
        /// </summary>
        private static string GetString(this ExprnBldrDataType type) {
            switch (type) {
                case ExprnBldrDataType.Undefined:
                    return "Native";
                default:
                    return type.ToString();
            }
        }
        /// <summary>
        /// Builds one completion item per function symbol. Its tooltip is an RTF document holding
        /// the signature line, the function description, and a bold-italic line for each described
        /// parameter.
        /// </summary>
        public static List<SenseItem> GetStaticIntellisenseItems(this ExpressionSymbols symbols) {
            List<SenseItem> senseList = new List<SenseItem>();
            foreach (ExprnBldrSymbol symb in symbols.Functions) {
                // A name that is both a function and a variable has its whole argument list shown
                // in italic brackets, marking the call as optional. GetDynamicIntellisenseItems
                // skips such names so they appear once.
                bool isAlsoVar = symbols.Variables.Any(item => item.Expression == symb.Expression);
                string text = symb.Expression;
                string tooltip = String.Empty;
                string brief = String.Empty;
                bool isOptional;
                string paramName;
                tooltip += GetString(symb.DataType);
                tooltip += String.Format(" {0}", text);
                // Inside this outer italic run, the per-parameter italic codes below are omitted
                // because the text is already italic.
                if (isAlsoVar) {
                    tooltip += "\\i [";
                }
                tooltip += "(";
                for (int k = 0; k < symb.Parameters.Count; k++) {
                    ExprnBldrFuncParam funcParam = symb.Parameters[k];
                    isOptional=funcParam.Optional;
                    // Trace for a Double function Max whose second parameter is optional and which
                    // is not also a variable: the signature becomes "Double Max(Param1: Double\i
                    // [, Param2: Double] \i0 )\par ".
                    if (isOptional) {
                        if (!isAlsoVar) {
                            tooltip += "\\i ";
                        }
                        tooltip += " [";
                    }
                    if (k > 0 && k<symb.Parameters.Count) {
                        tooltip += ", ";
                    }
                    paramName = "Param" + (k + 1).ToString();
                    string dataType = String.Format(": {0}", GetString(funcParam.Type));
                    string paramDescription = funcParam.Name;
                    string description = funcParam.Description;
                    if (!string.IsNullOrEmpty(description)) {
                        paramDescription += ", " + description;
                    }
                    // An optional parameter gets "optional" added to its description, without a
                    // leading comma when there is nothing before it.
                    if (isOptional) {
                        paramDescription += string.IsNullOrEmpty(paramDescription) ? "optional" : ", optional";
                    }

                    if (!string.IsNullOrEmpty(paramDescription)) {
                        // Parameters with no name, description or optional flag get no brief line,
                        // but they still appear in the signature.
                        brief += string.Format(@"\b\i {0}:\i0\b0  {1}\par ", paramName, paramDescription);
                    }
                    tooltip += string.Format("{0}{1}", paramName, dataType);
                    if (isOptional) {
                        tooltip += "] ";
                        if (!isAlsoVar) {
                            tooltip += "\\i0 ";
                        }
                    }
                }
                tooltip += ")";
                if (isAlsoVar) {
                    tooltip += "]\\i0 ";
                }
                tooltip += "\\par ";
                // The description and the brief lines follow the signature, and the doubled braces
                // in the format below produce the literal RTF group delimiters.
                string funcText = symb.Description + "\\par ";
                // Put it all together
                tooltip = String.Format(@"{{\rtf {0}{1}{2}}}", tooltip, funcText, brief);
                
                senseList.Add(new SenseItem(text, tooltip));
            }
            return senseList;
        }

        /// <summary>
        /// Builds completion items for variables, each with a tooltip of type and name on one line
        /// followed by the description. Names that are also functions are skipped because the
        /// static list already covers them.
        /// </summary>
        public static List<SenseItem> GetDynamicIntellisenseItems(this ExpressionSymbols symbols) {
            List<SenseItem> senseList = new List<SenseItem>();
            string tooltip;
            foreach (ExprnBldrSymbol symb in symbols.Variables) {
                string text = symb.Expression;
                bool isFunction = symbols.Functions.Any(item => item.Expression == text);
                if (isFunction) {
                    // skip it for sure
                    continue;
                }
                // Undefined types appear as "Native", the same as in function tooltips.
                tooltip = String.Format("{0} ", GetString(symb.DataType));
                tooltip += String.Format("{0}\\par ", text);
                tooltip += symb.Description;
                tooltip = String.Format(@"{{\rtf {0}}}", tooltip);
                senseList.Add(new SenseItem(text, tooltip));
            }
            return senseList;
        }

    }

    class Parameter {
        public string Name { get; set; }
        public string Description { get; set; }
    }
    
    /// <summary>
    ///  Container control for IntelliList control.
    /// </summary>
    public class ListViewPopup : ComCtrlsNet.PopupForm {
        /// <summary>
        /// The popup's only child control, which fills it. The List property exposes it so callers
        /// can add items and navigate.
        /// </summary>
        private IntelliList m_list;

        public ListViewPopup() {
            InitializeComponent();
        }

        private void InitializeComponent() {
            this.m_list = new IntelliList();
            this.SuspendLayout();
            // 
            // m_list
            // 
            this.m_list.BorderStyle = BorderStyle.None;
            this.m_list.TabStop = true;
            this.m_list.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_list.Cursor = System.Windows.Forms.Cursors.Default;
            this.m_list.Dock = DockStyle.Fill;
            this.m_list.Location = new System.Drawing.Point(1, 1);
            this.m_list.TabIndex = 0;
            // 
            // this
            // 
            this.Transparent = true;
            this.Size = new System.Drawing.Size(152, 128);
            this.Controls.Add(m_list);
            this.Name = "ListViewPopup";
            this.ResumeLayout(false);
        }

        public IntelliList List {
            get {
                return this.m_list;
            }
        }

        protected override void ShowTool() {
            // first adjust size based on widest text string
            int width = 152;
            // The width starts at 152 pixels, and each item's text width is padded by the vertical
            // scroll bar width plus 2 pixels.
            int scrollBarWidth = SystemInformation.VerticalScrollBarWidth;
            int maxWidth = Screen.FromControl(this).Bounds.Width / 2;
            // Example: with a 17-pixel scroll bar, an item measuring 200 pixels makes the width
            // 219.
            foreach (object item in List.Items) {
                width = Math.Max(width, TextRenderer.MeasureText(item.ToString(), this.List.Font).Width + scrollBarWidth + 2);
            }
            // The width is capped at half the width of the screen showing the popup, for example
            // 960 on a 1920-pixel screen, and it is applied before the base class shows the
            // window.
            this.Width = Math.Min(width, maxWidth);
            base.ShowTool();
        }
    }

    /// <summary>
    /// Drop-down type list containing keyword literals for expressions
    /// </summary>
    public class IntelliList : ListBox {
        /// <summary>
        /// Set by a double-click message so the next button-up message raises OnMouseDoubleClick.
        /// </summary>
        private bool m_doubleClick;
        /// <summary>
        /// An index drawn with a focus rectangle, kept apart from SelectedIndex. It starts at 0,
        /// not -1.
        /// </summary>
        private int m_focusedIndex;

        // constructor
        public IntelliList() {
            // Not selectable, so the list does not take keyboard focus. Items are owner-drawn at a
            // fixed 18-pixel height.
            this.SetStyle(ControlStyles.Selectable, false);
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.ItemHeight = 18;
        }

        public int FocusedIndex {
            get { return m_focusedIndex; }
            set {
                // Repaints when the index changes or when it has drifted from the selection.
                // FocusAndSelectItem sets the selection first, so re-focusing the current item
                // does not repaint.
                if (value != m_focusedIndex || m_focusedIndex != this.SelectedIndex) {
                    m_focusedIndex = 
                        value;
                    this.Refresh();
                }
            }
        }

        public void AddItem(SenseItem item) {
            this.Items.Add(item);
        }

        public void ClearItems() {
            this.Items.Clear();
        }

        /// <summary>
        /// At the top or with no selection, the focused item is reselected if it is in range.
        /// Because the focused index starts at 0, MoveUp on a fresh list with items selects item 0.
        /// MoveEnd is reached only when the focused index is out of range, for example -1 after the
        /// list was empty.
        /// </summary>
        public void MoveUp() {
            if (this.SelectedIndex > 0) {
                this.FocusAndSelectItem(this.SelectedIndex - 1);
            }
            else if (FocusedIndex > -1 && FocusedIndex < this.Items.Count) {
                this.FocusAndSelectItem(FocusedIndex);
            }
            else if (this.SelectedIndex == -1) {
                this.MoveEnd();
            }
        }

        /// <summary>
        /// At the last item, or with no selection, the focused item is reselected if valid, so the
        /// selection stays on the last item instead of wrapping. MoveHome is used only when no
        /// valid focused index exists.
        /// </summary>
        public void MoveDown() {
            if (this.SelectedIndex != -1 && this.SelectedIndex < this.Items.Count - 1) {                
                this.FocusAndSelectItem(this.SelectedIndex + 1);
            }
            else if (FocusedIndex != -1 && FocusedIndex < this.Items.Count) {
                this.FocusAndSelectItem(FocusedIndex);
            }
            else if (this.SelectedIndex == -1) {
                this.MoveHome();
            }
        }

        /// <summary>
        /// An empty list gets -1, which clears the selection and focus. MoveEnd yields -1 the same
        /// way, through Count - 1.
        /// </summary>
        public void MoveHome() {
            this.FocusAndSelectItem(this.Items.Count > 0 ? 0 : -1);
        }

        public void MoveEnd() {
            this.FocusAndSelectItem(this.Items.Count - 1);
        }

        /// <summary>
        /// Selection and focus always move together through this method, which every navigation
        /// method and mouse clicks use.
        /// </summary>
        protected void FocusAndSelectItem(int index) {
            this.SelectedIndex = index;
            this.FocusedIndex = index;
        }

        /// <summary>
        /// Draws every item's text in black, whatever the selection colours, and draws a focus
        /// rectangle on the focused item.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e) {
            e.DrawBackground();
            if (e.Index == this.FocusedIndex) {
                ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds,
                    e.ForeColor, e.BackColor);
            }
            TextRenderer.DrawText(e.Graphics,
                this.Items[e.Index].ToString(),
                e.Font, e.Bounds, Color.Black, 
                TextFormatFlags.VerticalCenter);
            base.OnDrawItem(e);
        }

        /// <summary>
        /// Selects and focuses the item under the pointer before raising the usual MouseDown event.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            this.FocusAndSelectItem(this.IndexFromPoint(e.X, e.Y));
            base.OnMouseDown(e);
        }
        /// <summary>
        /// Button messages are handled here and not passed to the base ListBox, so the native
        /// control never processes them directly. Every other message except WM_MOUSEACTIVATE is
        /// passed on.
        /// </summary>
        protected override void WndProc(ref Message m) {
            switch (m.Msg) {
                case 0x0201: //WM_LBUTTONDOWN
                    // The client x and y coordinates come from the low and high words of LParam,
                    // as in Win32 mouse messages.
                    this.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, (int)Macro.LOWORD((uint)(int)m.LParam), (int)Macro.HIWORD((uint)(int)m.LParam), 0));
                    break;
                case 0x0204: //WM_RBUTTONDOWN
                    this.OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, (int)Macro.LOWORD((uint)(int)m.LParam), (int)Macro.HIWORD((uint)(int)m.LParam), 0));
                    break;
                // Both double-click messages set the same flag, and the matching button-up message
                // below turns it into a double-click event.
                case 0x0203: //WM_LBUTTONDBLCLK
                case 0x0206: //WM_RBUTTONDBLCLK
                    this.m_doubleClick = true;
                    break;
                case 0x0202: //WM_LBUTTONUP
                    if (this.m_doubleClick) {
                        this.m_doubleClick = false;
                        this.OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, (int)Macro.LOWORD((uint)(int)m.LParam), (int)Macro.HIWORD((uint)(int)m.LParam), 0));
                    }
                    break;
                case 0x0205: //WM_RBUTTONUP
                    if (this.m_doubleClick) {
                        this.m_doubleClick = false;
                        this.OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Right, 2, (int)Macro.LOWORD((uint)(int)m.LParam), (int)Macro.HIWORD((uint)(int)m.LParam), 0));
                    }
                    break;
                // Returns the not-activate-and-discard result without calling the base, so the
                // popup is not activated when clicked.
                case 0x0021: //WM_MOUSEACTIVATE
                    m.Result = (IntPtr)3; // noactivate | mouseeat
                    // Skip calling base.WndProc(m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }

    /// <summary>
    /// A completion entry: the keyword shown in the list, the text to substitute, an RTF tooltip,
    /// and a selection range within the substitute.
    /// </summary>
    public class SenseItem : IComparable {
 
        /// <summary>
        /// The shorter constructors default the image index to -1, the substitute to the keyword,
        /// and the selection to zero length at the keyword's end. For "Sum", that is start 3 and
        /// length 0.
        /// </summary>
        public SenseItem(string text) :
            this(text, -1, text, string.Empty, text.Length, 0) {
        }

        public SenseItem(string text, string tooltip) :
            this(text, -1, text, tooltip, text.Length, 0) {
        }

        public SenseItem(string text, string substitute, string tooltip) :
            this(text, -1, substitute, tooltip, text.Length, 0) {
        }

        public SenseItem(string text, string substitute, string tooltip,
            int substSelStart, int substSelLength) :
            this(text, -1, substitute, tooltip, substSelStart, substSelLength) {
        }

        /// <summary>
        /// Values are stored as given, with no null or range checks, and the setters are protected,
        /// so items are fixed once created outside subclasses.
        /// </summary>
        public SenseItem(string text, int imageIndex, string substitute, 
            string tooltip, int substSelStart, int substSelLength) {

            this.Keyword = text;
            this.ImageIndex = imageIndex;
            this.Substitute = substitute;
            this.Tooltip = tooltip;
            this.SubstituteSelectionStart = substSelStart;
            this.SubstituteSelectionLength = substSelLength;
        }

        public override string ToString() {
            return this.Keyword;
        }

        public string Keyword { get; protected set; }
        
        public int ImageIndex { get; protected set; }

        public string Substitute { get; protected set; }
        
        public string Tooltip { get; protected set; }
        
        public int SubstituteSelectionStart { get; protected set; }
        
        public int SubstituteSelectionLength { get; protected set; }


        // IComparable interface implementation
        public int CompareTo(object obj) {
            // Orders by keyword with String.Compare, which is culture-sensitive and
            // case-sensitive.
            if (obj is SenseItem) {
                return String.Compare(this.Keyword, ((SenseItem)obj).Keyword);
            }
            // A null or non-SenseItem argument compares as equal rather than throwing.
            return 0;
        }
    }

   
}

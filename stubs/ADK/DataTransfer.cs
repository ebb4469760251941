// Stand-in for the host framework's drag-and-drop and clipboard helpers (ELDENIA.ADK.UI: DtoHelper, DataItem,
// source/target interfaces, DragHelper) and its toolbox entries (ToolboxGroup, ToolboxItem, ToolboxType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ELDENIA.ADK.UI.BusinessClasses;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI
{
    /// <summary>Kind of object a <see cref="DataItem"/> carries.</summary>
    public enum DataItemType
    {
        Object,
        Dashboard,
        Custom
    }

    /// <summary>One object in a drag or on the clipboard. Serializable, so it survives the clipboard.</summary>
    [Serializable]
    public class DataItem
    {
        public DataItem(string packageId, string documentFullName, object data, DataItemType type, string dataId,
            string fullClassName, DragDropEffects effects)
        {
            PackageId = packageId;
            DocumentFullName = documentFullName;
            Data = data;
            DataType = type;
            DataID = dataId;
            FullClassName = fullClassName;
            Effects = effects;
        }

        public string PackageId { get; set; }

        public string DocumentFullName { get; set; }

        public object Data { get; set; }

        public DataItemType DataType { get; set; }

        public string DataID { get; set; }

        /// <summary>Full class name of the data object, e.g. "ELDENIA.Arena3D.Design.Dashboard".</summary>
        public string FullClassName { get; set; }

        /// <summary>The effects the source allows (Move after a cut).</summary>
        public DragDropEffects Effects { get; set; }

        public SortedList Tags { get; set; }
    }

    /// <summary>Builds and reads the host's transfer format.</summary>
    public static class DtoHelper
    {
        /// <summary>The data format under which an array of <see cref="DataItem"/> travels.</summary>
        public static readonly string FormatName = "ELDENIA.ADK.UI.DataItems";

        public static DataObject CreateDataObject(DataItem[] items)
        {
            return new DataObject(FormatName, items);
        }

        /// <summary>The items in <paramref name="data"/>, or null when it holds none.</summary>
        public static DataItem[] DataItemsFromDataObject(IDataObject data)
        {
            return data == null ? null : data.GetData(FormatName) as DataItem[];
        }

        /// <summary>An item for a business class: its ID and its data object's class name.</summary>
        public static DataItem CreateDataItem(BCBase bc)
        {
            object data = bc.UnderlyingData;
            return new DataItem(null, CDataAccessServiceProvider.Instance.DocumentPort.DocumentFullName, null, DataItemType.Object,
                bc.ID, data == null ? null : data.GetType().FullName, DragDropEffects.Copy);
        }

        /// <summary>Puts the selected text of a standard control into <paramref name="data"/>.</summary>
        public static void CopyFromStandardControl(DataObject data, Control control)
        {
            TextBoxBase textBox = control as TextBoxBase;
            string text = textBox != null ? textBox.SelectedText : control.Text;
            if (!string.IsNullOrEmpty(text))
            {
                data.SetText(text);
            }
        }

        /// <summary>Copies like <see cref="CopyFromStandardControl"/>, then removes the selected text.</summary>
        public static void CutFromStandardControl(DataObject data, Control control)
        {
            CopyFromStandardControl(data, control);
            TextBoxBase textBox = control as TextBoxBase;
            if (textBox != null)
            {
                textBox.SelectedText = string.Empty;
            }
            else
            {
                control.Text = string.Empty;
            }
        }

        /// <summary>Inserts the text of <paramref name="data"/> into a standard control.</summary>
        public static void PasteToStandardControl(Control control, IDataObject data)
        {
            string text = data.GetData(DataFormats.UnicodeText) as string ?? data.GetData(DataFormats.Text) as string;
            if (text == null)
            {
                return;
            }
            TextBoxBase textBox = control as TextBoxBase;
            if (textBox != null)
            {
                textBox.SelectedText = text;
            }
            else
            {
                control.Text = text;
            }
        }
    }

    /// <summary>Arguments of a drop or paste on an <see cref="IDataTargetItem"/>.</summary>
    public class TransferDataDTArgs
    {
        public TransferDataDTArgs(IDataObject data, DragDropEffects transferType)
        {
            Data = data;
            TransferType = transferType;
        }

        public IDataObject Data { get; private set; }

        public DragDropEffects TransferType { get; private set; }

        /// <summary>Objects the target changed (data objects or business classes), set by the target.</summary>
        public object[] ObjectsToUpdate { get; set; }
    }

    /// <summary>Raised when what a source or target can do has changed.</summary>
    public delegate void DTOContextChangedEventHandler(object sender, EventArgs e);

    /// <summary>A business class that can be dragged.</summary>
    public interface IDataSourceItem
    {
        DataItem CreateDataItem();

        DragDropEffects GetSourceEffects();
    }

    /// <summary>An object that accepts drops and pastes.</summary>
    public interface IDataTargetItem
    {
        void TransferData(TransferDataDTArgs tda);

        DragDropEffects GetTargetEffects(IDataObject data);
    }

    /// <summary>A control that can be copied, cut or dragged.</summary>
    public interface IDataSourceControl
    {
        DataObject CreateDataObject(DragDropEffects requestedOperation);

        DragDropEffects GetSourceEffects();

        event DTOContextChangedEventHandler SourceContextChanged;
    }

    /// <summary>A control that accepts pastes.</summary>
    public interface IDataTargetControl
    {
        event DTOContextChangedEventHandler TargetContextChanged;
    }

    /// <summary>The owner of a <see cref="DragHelper"/>: says whether and what to drag.</summary>
    public interface IDragSource
    {
        bool CanDrag(Point startLocation);

        object GetData();

        DragDropEffects GetEffects();
    }

    /// <summary>Starts a drag from a control once the mouse moves far enough with the left button down.</summary>
    public class DragHelper : IDisposable
    {
        private readonly Control m_surface;
        private readonly IDragSource m_owner;
        private Rectangle m_dragBox = Rectangle.Empty;
        private Point m_start;

        public DragHelper(Control dragSurface, IDragSource owner)
        {
            m_surface = dragSurface;
            m_owner = owner;
            m_surface.MouseDown += OnMouseDown;
            m_surface.MouseMove += OnMouseMove;
            m_surface.MouseUp += OnMouseUp;
        }

        public void Dispose()
        {
            m_surface.MouseDown -= OnMouseDown;
            m_surface.MouseMove -= OnMouseMove;
            m_surface.MouseUp -= OnMouseUp;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Size size = SystemInformation.DragSize;
                m_start = e.Location;
                m_dragBox = new Rectangle(e.X - size.Width / 2, e.Y - size.Height / 2, size.Width, size.Height);
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && m_dragBox != Rectangle.Empty && !m_dragBox.Contains(e.Location))
            {
                m_dragBox = Rectangle.Empty;
                if (m_owner.CanDrag(m_start))
                {
                    m_surface.DoDragDrop(m_owner.GetData(), m_owner.GetEffects());
                }
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            m_dragBox = Rectangle.Empty;
        }
    }

    /// <summary>What a toolbox entry creates; also the drag data of a toolbox drag.</summary>
    [Serializable]
    public class ToolboxType
    {
        public ToolboxType(string type)
        {
            Type = type;
        }

        public string Type { get; private set; }

        public object Parameters { get; set; }
    }

    /// <summary>One toolbox entry.</summary>
    public class ToolboxItem
    {
        public ToolboxItem(string text, int imageIndex, ToolboxType type)
        {
            Text = text;
            ImageIndex = imageIndex;
            Type = type;
        }

        public string Text { get; private set; }

        public int ImageIndex { get; private set; }

        public ToolboxType Type { get; private set; }
    }

    /// <summary>A titled group of toolbox entries.</summary>
    public class ToolboxGroup
    {
        private readonly List<ToolboxItem> m_items = new List<ToolboxItem>();

        public ToolboxGroup(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public List<ToolboxItem> Items
        {
            get { return m_items; }
        }

        public bool Expanded { get; set; }
    }
}

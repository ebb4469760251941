/*
 * Writes a protection setting to XML as an empty Protection element and reads it back as a new
 * instance without reading any attributes; the cell-style hooks leave the style unchanged.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// A class used to determine the protection level of a visual object instance.
    /// </summary>
    [Serializable]
    public class Protection
    {
        public void ToXml(XmlWriter w)
        {
            w.WriteStartElement("Protection");
            w.WriteEndElement();
        }
        public static Protection FromXml(XmlReader r)
        {
            return new Protection();
        }

        public static void ClearDataGridViewCellStyle(DataGridViewCellStyle style)
        {
        }

        public void ToDataGridViewCellStyle(DataGridViewCellStyle style)
        {
        }

        public static Protection FromDataGridViewCellStyle(DataGridViewCellStyle style)
        {
            // Callers always get null here, never an instance, so any result must be null-checked
            // before use.
            return null;
        }
    }
}

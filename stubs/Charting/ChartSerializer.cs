// Stand-in for System.Windows.Forms.DataVisualization.Charting.ChartSerializer: saves a chart as XML and loads it back.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Saves a chart as a "Chart" element and loads it back. Each element is written with its settings that differ
    /// from a new element's as attributes, its parts (axes, grids ...) as child elements named after the property, and
    /// its lists as a child element named after the property holding one element per item, named after the item's type:
    /// &lt;Chart&gt;&lt;Series&gt;&lt;Series Name="Series1" CustomProperties="expression=a"&gt;&lt;Points&gt;&lt;DataPoint
    /// YValues="3" CustomProperties="..." /&gt;... Loading first resets the chart to a new chart's settings.
    /// </summary>
    public class ChartSerializer
    {
        private readonly Chart m_chart;

        internal ChartSerializer(Chart chart)
        {
            m_chart = chart;
        }

        public void Save(XmlWriter writer)
        {
            using (Chart defaults = new Chart())
            {
                Write(writer, "Chart", m_chart, defaults);
            }
        }

        /// <summary>Loads the "Chart" element the reader stands on.</summary>
        public void Load(XmlReader reader)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            XmlElement element = (XmlElement)document.ReadNode(reader);
            using (Chart defaults = new Chart())
            {
                CopyProperties(defaults, m_chart);
            }
            Read(element, m_chart);
            m_chart.Invalidate();
        }

        public void Load(TextReader reader)
        {
            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                xmlReader.MoveToContent();
                Load(xmlReader);
            }
        }

        /// <summary>Copies the settings of source, and of its parts, onto target; the lists of target are emptied.</summary>
        internal static void CopyProperties(object source, object target)
        {
            foreach (PropertyInfo property in GetProperties(target))
            {
                if (IsValue(property))
                {
                    object value = property.GetValue(source, null);
                    property.SetValue(target, value is Array ? ((Array)value).Clone() : value, null);
                }
                else if (IsPart(property))
                {
                    CopyProperties(property.GetValue(source, null), property.GetValue(target, null));
                }
                else
                {
                    ((IList)property.GetValue(target, null)).Clear();
                }
            }
        }

        private static void Write(XmlWriter writer, string name, object element, object defaults)
        {
            writer.WriteStartElement(name);
            foreach (PropertyInfo property in GetProperties(element))
            {
                if (IsValue(property) && IsSet(property, element, defaults))
                {
                    writer.WriteAttributeString(property.Name, ToText(property.GetValue(element, null)));
                }
            }
            foreach (PropertyInfo property in GetProperties(element))
            {
                if (IsPart(property))
                {
                    object part = property.GetValue(element, null);
                    object partDefaults = property.GetValue(defaults, null);
                    if (HasContent(part, partDefaults))
                    {
                        Write(writer, property.Name, part, partDefaults);
                    }
                }
                else if (!IsValue(property) && ((IList)property.GetValue(element, null)).Count > 0)
                {
                    writer.WriteStartElement(property.Name);
                    foreach (object item in (IList)property.GetValue(element, null))
                    {
                        Write(writer, item.GetType().Name, item, Activator.CreateInstance(item.GetType()));
                    }
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private static bool HasContent(object element, object defaults)
        {
            foreach (PropertyInfo property in GetProperties(element))
            {
                if (IsValue(property) ? IsSet(property, element, defaults)
                    : IsPart(property) ? HasContent(property.GetValue(element, null), property.GetValue(defaults, null))
                    : ((IList)property.GetValue(element, null)).Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static void Read(XmlElement node, object element)
        {
            Type type = element.GetType();
            foreach (XmlAttribute attribute in node.Attributes)
            {
                PropertyInfo property = type.GetProperty(attribute.Name);
                if (property != null && IsKnown(property) && IsValue(property))
                {
                    try
                    {
                        property.SetValue(element, FromText(property.PropertyType, attribute.Value), null);
                    }
                    catch (Exception)
                    {
                        // A value this chart cannot take (a chart type it does not draw, say) keeps the default.
                    }
                }
            }
            foreach (XmlElement child in node.ChildNodes.OfType<XmlElement>())
            {
                PropertyInfo property = type.GetProperty(child.Name);
                if (property == null || !IsKnown(property) || IsValue(property))
                {
                    continue;
                }
                if (IsPart(property))
                {
                    Read(child, property.GetValue(element, null));
                    continue;
                }
                IList list = (IList)property.GetValue(element, null);
                Type itemType = list.GetType().GetInterfaces().First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>)).GetGenericArguments()[0];
                foreach (XmlElement itemNode in child.ChildNodes.OfType<XmlElement>().Where(n => n.Name == itemType.Name))
                {
                    object item = Activator.CreateInstance(itemType);
                    Read(itemNode, item);
                    list.Add(item);
                }
            }
        }

        /// <summary>The public properties that the chart elements declare (not those of Control, nor Tag).</summary>
        private static IEnumerable<PropertyInfo> GetProperties(object element)
        {
            return element.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => IsKnown(p) && (IsValue(p) || IsPart(p) || typeof(IList).IsAssignableFrom(p.PropertyType)));
        }

        private static bool IsKnown(PropertyInfo property)
        {
            return property.DeclaringType.Namespace == typeof(Chart).Namespace && property.GetIndexParameters().Length == 0 && property.Name != "Tag";
        }

        /// <summary>A setting written as an attribute: a settable number, text, flag, enum, colour, font or array of numbers.</summary>
        private static bool IsValue(PropertyInfo property)
        {
            Type type = property.PropertyType;
            return property.GetSetMethod() != null
                && (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(double[]) || type == typeof(Color) || type == typeof(Font));
        }

        /// <summary>A part of an element that is written as a child element (an axis, a grid, the border skin ...).</summary>
        private static bool IsPart(PropertyInfo property)
        {
            return property.GetSetMethod() == null && typeof(ChartElement).IsAssignableFrom(property.PropertyType);
        }

        /// <summary>Whether a setting differs from a new element's, or, where the element says so, is not automatic.</summary>
        private static bool IsSet(PropertyInfo property, object element, object defaults)
        {
            object value = property.GetValue(element, null);
            MethodInfo shouldSerialize = element.GetType().GetMethod("ShouldSerialize" + property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (shouldSerialize != null)
            {
                return (bool)shouldSerialize.Invoke(element, null);
            }
            object defaultValue = property.GetValue(defaults, null);
            return value != null && (value is double[] ? !((double[])value).SequenceEqual((double[])defaultValue) : !value.Equals(defaultValue));
        }

        private static string ToText(object value)
        {
            if (value is double[])
            {
                return string.Join(",", ((double[])value).Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        private static object FromText(Type type, string text)
        {
            if (type == typeof(double[]))
            {
                return text.Length == 0 ? new double[0] : text.Split(',').Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();
            }
            if (type == typeof(double))
            {
                return double.Parse(text, CultureInfo.InvariantCulture);
            }
            return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
        }
    }
}

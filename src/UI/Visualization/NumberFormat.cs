using System;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;

namespace ELDENIA.Arena.UI.Visualization
{
    /// <summary>
    /// Defines the number format of a visualization object.
    /// </summary>
    [Serializable]
    public class NumberFormat
    {
        /// <summary>
        /// Accessor for the NumberFormat.
        /// </summary>
        public string Format;

        /// <summary>
        /// The overall format for the NumberFormat.
        /// </summary>
        protected string _Format;

        /// <summary>
        /// The decimal resolution of the completed value.
        /// </summary>
        public int Precision;

        /// <summary>
        /// The culture info for the format. 
        /// </summary>
        public string Culture;

        /// <summary>
        /// A flag to indicate DateTime values use the starting time in Arena.
        /// </summary>
        public bool UseArenaStartDateTime;

        /// <summary>
        /// The amount of seconds the DateTime is offset if Arena starting date time is not used.
        /// </summary>
        public double DateTimeOffset;


        /// <summary>
        /// Serializers the NumberFormat to XML.
        /// </summary>
        public void ToXml(XmlWriter w)
        {
            // Writes the element with no namespace declarations, so the "ss:" and "vd:" prefixes
            // must already be declared in scope by the caller.
            w.WriteStartElement("NumberFormat");
            // Only non-empty formats are written, so FromXml reads a missing attribute back as
            // null.
            if (!string.IsNullOrEmpty(_Format))
            {
                w.WriteAttributeString("ss:Format", _Format);
            }

            if (!string.IsNullOrEmpty(Format))
            {
                w.WriteAttributeString("vd:Format", Format);
            }

            // A precision of zero or less is left out, and FromXml then reads it back as 0.
            if (Precision > 0)
            {
                w.WriteAttributeString("vd:Precision", Precision.ToString());
            }

            if (!string.IsNullOrEmpty(Culture))
            {
                w.WriteAttributeString("vd:Culture", Culture);
            }

            // These two attributes are always written, so a round trip keeps the flag even when it
            // is false.
            w.WriteAttributeString("vd:UseArenaStartDateTime", UseArenaStartDateTime.ToString());
            // Uses the current culture, and FromXml parses with the current culture too, so a file
            // written under one decimal separator may not read back under another.
            w.WriteAttributeString("vd:DateTimeOffset", DateTimeOffset.ToString());

            w.WriteEndElement();
        }

        /// <summary>
        /// Deserialize a NumberFormat from a XML reader and return the new instance.
        /// </summary>
        public static NumberFormat FromXml(XmlReader r)
        {
            string excelFormat = null;
            string format = null;
            string culture = null;
            int precision = 0;
            // Defaults to true so an element without attributes uses the start time, but a present
            // attribute that fails to parse sets the flag to false, because TryParse writes false
            // on failure.
            bool useStartDateTime = true;
            double dateTimeOffset = 0.0;

            if (r.HasAttributes)
            {
                excelFormat = r.GetAttribute("ss:Format");
                format = r.GetAttribute("vd:Format");
                // An unparsable or missing precision becomes 0, since TryParse sets the out value
                // to 0 on failure.
                int.TryParse(r.GetAttribute("vd:Precision"), out precision);
                culture = r.GetAttribute("vd:Culture");
                bool.TryParse(r.GetAttribute("vd:UseArenaStartDateTime"), out useStartDateTime);
                // An unparsable or missing offset becomes 0.0.
                double.TryParse(r.GetAttribute("vd:DateTimeOffset"), out dateTimeOffset);
            }

            return new NumberFormat() { 
                _Format = excelFormat, 
                Format = format, 
                Precision = precision, 
                Culture = culture, 
                UseArenaStartDateTime = useStartDateTime,
                DateTimeOffset = dateTimeOffset
            };
        }

        /// <summary>
        /// Clears the values out of the DataGridViewCellStyle used for formatting cell values.
        /// </summary>
        public static void ClearDataGridViewCellStyle(DataGridViewCell cell)
        {
            if (cell is ScoreBoardGridFormattedCell)
            {
                ScoreBoardGridFormattedCell c = (ScoreBoardGridFormattedCell)cell;

                // clear format information
                cell.Style.Format = string.Empty;
                // Reset values match the NumberFormat defaults: current culture, start time on,
                // zero offset.
                c.Culture = CultureInfo.CurrentCulture;
                c.UseArenaDateTimeOffset = true;
                c.DateTimeOffset = 0.0;
            }
        }

        /// <summary>
        /// Applies the Number format to a DataGridViewCellStyle that is used to format the text of a sheet.
        /// </summary>
        public void ToDataGridViewCellStyle(DataGridViewCell cell)
        {
            // A user Format takes priority, and the Excel-style _Format is consulted only when
            // Format is empty.
            if (!string.IsNullOrEmpty(Format))
            {
                // handle user date formats
                switch (Format)
                {
                    // Each user date label maps to a single-letter .NET standard date/time format,
                    // and FromDataGridViewCellStyle maps those letters back to these labels.
                    case ("Long Date"):
                        cell.Style.Format = "D";
                        break;
                    case ("Long Date Time"):
                        cell.Style.Format = "F";
                        break;
                    case ("Long General Date Time"):
                        cell.Style.Format = "G";
                        break;
                    case ("Long Time"):
                        cell.Style.Format = "T";
                        break;
                    case ("Long Universal Date Time"):
                        cell.Style.Format = "U";
                        break;
                    case ("Month Day"):
                        cell.Style.Format = "M";
                        break;
                    case ("Year Month"):
                        cell.Style.Format = "Y";
                        break;
                    case ("Short Date"):
                        cell.Style.Format = "d";
                        break;
                    // Both spellings give "f", but reading back always yields "Short Date Time".
                    case ("Short DateTime"):
                    case ("Short Date Time"):
                        cell.Style.Format = "f";
                        break;
                    case ("Short General Date Time"):
                        cell.Style.Format = "g";
                        break;
                    case ("Short Time"):
                        cell.Style.Format = "t";
                        break;
                    case ("Short Universal Date Time"):
                        cell.Style.Format = "u";
                        break;
                    default:
                        // currency, etc.
                        if (Format.StartsWith(FormatEnum.Currency.ToString()))
                        {
                            cell.Style.Format = "C"; // local currency format
                        }

                        // scientific, etc. 
                        else if (Format.StartsWith(FormatEnum.Scientific.ToString()))
                        {
                            cell.Style.Format = "E";
                        }
                        else if (Format.StartsWith(FormatEnum.Decimal.ToString()))
                        {
                            cell.Style.Format = "D";
                        }
                        else if (Format.StartsWith(string.Format("{0}_sep", FormatEnum.Number)))
                        {
                            cell.Style.Format = "N";
                        }
                        else if (Format.StartsWith(FormatEnum.Number.ToString()))
                        {
                            cell.Style.Format = "F";
                        }
                        else if (Format.StartsWith(FormatEnum.Percentage.ToString()))
                        {
                            cell.Style.Format = "P";
                        }

                        // add the precision
                        cell.Style.Format += Precision;

                        break;
                }

                // only add culture and other time formatting if there is data time formatting
                if (cell is ScoreBoardGridFormattedCell)
                {
                    ScoreBoardGridFormattedCell c = (ScoreBoardGridFormattedCell)cell;
                    // Culture comes from XML; a missing one is the invariant culture, whose empty
                    // name ToXml leaves out.
                    c.Culture = new CultureInfo(Culture ?? string.Empty); // should only need if bound to value
                    c.UseArenaDateTimeOffset = UseArenaStartDateTime;
                    c.DateTimeOffset = DateTimeOffset;
                }
            }
            else
            {
                // specific format cases that are not user cases, but are sometimes copied from Excel directly
                switch (_Format)
                {
                    // short date format
                    case ("Short Date"):
                        cell.Style.Format = "d";
                        break;

                    // date with h:mm time pattern (1/1/1901 00:00)
                    case ("d/m/yy\\ h:mm;@"):
                        cell.Style.Format = "g";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Deserializes a new NumberFormat instance from a DataGridViewCellStyle.
        /// </summary>
        public static NumberFormat FromDataGridViewCellStyle(DataGridViewCell cell)
        {
            // Returns null when the cell has no format, so callers must handle a missing
            // NumberFormat.
            NumberFormat result = null;

            string dataFormat = cell.Style.Format;
            if (!string.IsNullOrEmpty(dataFormat))
            {
                result = new NumberFormat();

                // default condition, just use the dataFormat type
                TypeCode typeCode = TypeCode.Empty;

                // if a formatted cell, we may have the type and the datetime formatting info
                if (cell is ScoreBoardGridFormattedCell)
                {
                    ScoreBoardGridFormattedCell c = (ScoreBoardGridFormattedCell)cell;
                    typeCode = c.TypeCode;
                    result.Culture = c.Culture.ToString();
                    result.UseArenaStartDateTime = c.UseArenaDateTimeOffset;
                    result.DateTimeOffset = c.DateTimeOffset;
                }

                // numeric formats apply to all other types
                if (typeCode != TypeCode.DateTime)
                {
                    // Case-insensitive for numbers, while the date branch below keeps case because
                    // "d" and "D" differ there.
                    switch (dataFormat.ToUpper()[0])
                    {
                        // currency matches our C
                        case ('C'):
                            result.Format = FormatEnum.Currency.ToString();
                            break;
                        // scientific matches our S
                        case ('E'):
                            result.Format = FormatEnum.Scientific.ToString();
                            break;
                        // decimal matches our decimal N
                        case ('D'):
                            result.Format = FormatEnum.Decimal.ToString();
                            break;
                        // number matches our F (excel and Arena don't have 
                        // a built in seperator format, so set it on the 0 seperator format)
                        case ('F'):
                            result.Format = FormatEnum.Number.ToString();
                            break;
                        case ('N'):
                            result.Format = string.Format("{0}_sep", FormatEnum.Number);
                            break;
                        // Percent matches our P
                        case ('P'):
                            result.Format = FormatEnum.Percentage.ToString();
                            break;
                        // "O" and unknown letters leave Format null, but precision is still parsed
                        // below.
                        case ('O'):
                        default:
                            break;
                    }

                    // if we have more than one charater, it's a precision
                    if (dataFormat.Length > 1)
                    {
                        // For "N2" this gives 2. A non-numeric tail such as in a custom pattern
                        // gives 0.
                        int.TryParse(dataFormat.Substring(1), out result.Precision);
                    }
                }

                // more specific formats apply to date and time
                else
                {
                    // An unrecognised letter leaves Format null, and ToXml then writes only the
                    // culture and time attributes.
                    switch (dataFormat[0])
                    {
                        case ('d'):
                            // Also sets _Format so the Excel short date pattern is restored on the
                            // way back.
                            result.Format = result._Format = "Short Date";
                            break;
                        case ('D'):
                            result.Format = "Long Date";
                            break;
                        case ('t'):
                            result.Format = "Short Time";
                            break;
                        case ('T'):
                            result.Format = "Long Time";
                            break;
                        case ('f'):
                            result.Format = "Short Date Time";
                            break;
                        case ('F'):
                            result.Format = "Long Date Time";
                            break;
                        case ('g'):
                            result.Format = "Short General Date Time";
                            result._Format = "d/m/yy\\ h:mm;@";
                            break;
                        case ('G'):
                            result.Format = "Long General Date Time";
                            break;
                        case ('u'):
                            result.Format = "Short Universal Date Time";
                            break;
                        case ('U'):
                            result.Format = "Long Universal Date Time";
                            break;
                        case ('m'):
                        case ('M'):
                            result.Format = "Month Day";
                            break;
                        case ('y'):
                        case ('Y'):
                            result.Format = "Year Month";
                            break;
                    }
                }

            }
            return result;
        } // end FromDataGridViewCellStyle
    }
}

// Stand-in for the simulation application's model files (.doe) and for its evaluation of status expressions: a
// plain XML format of the stand-in's own, read by the models of ArenaObject and by the engines.
//
//   <Model runLength="480" baseTimeUnits="Minutes" replications="2" startDate="2024-03-01T08:00:00">
//     <Space name="QueueNames" elements="Queues" module="Queue">
//       <Object name="Queue 1" start="2" rate="0.5">
//         <Function name="NQ" start="0" rate="0.25"/>
//       </Object>
//     </Space>
//     <StatusExpression>NQ(Queue 1) * 2</StatusExpression>
//   </Model>
//
// Model: runLength is the simulated time of one replication (none: a replication goes on until the run is ended);
//   baseTimeUnits an EngineTimeUnits name (default Minutes); replications the number of replications (default 1);
//   startDate the calendar time of simulated time 0 (default: midnight of the day the run begins); visualization
//   (written by SaveAs) the model's IModel.VisualizationFileName.
// Space: name is a SimanObjectSpace name or number. elements: the element type under which
//   VisualizationObject.GetElements lists the space's objects ("Variables", "Queues", "Counters", ...; none: not
//   listed). module: the module definition under which GetModuleDefinitionsCustomExpressions lists them ("Queue",
//   "Variable", ...; none: not listed).
// Object: name is its ID; its value at simulated time t is start + rate * t (both default 0), a real number.
//   Function: the value of F(name) for that object, by the same rule; F(name) without one is the object's value.
// StatusExpression: the status expressions recorded in a playback file (SimanPBFInterpreter); a model run reports
//   the ones registered through VisualizationObject.StatusExpressions.
// A status expression is a number, an object's name or F(name), joined by + - * / and parentheses; names ignore
// case, may hold blanks and end at an operator, a parenthesis or a comma. The model file holds no lookups.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ELDENIA.Arena.SimanDataProvider
{
    /// <summary>
    /// A model file of the stand-in's own format (see the top of this file).
    /// </summary>
    internal sealed class ModelFile
    {
        internal const EngineTimeUnits DefaultTimeUnits = EngineTimeUnits.Minutes;

        /// <summary>ExprnBldrDataType Real: every object's value is a number.</summary>
        private const int RealDataType = 1;

        private readonly XmlDocument m_document;

        private ModelFile(XmlDocument document)
        {
            m_document = document;
        }

        internal static ModelFile Load(string path)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            if (document.DocumentElement == null || document.DocumentElement.Name != "Model")
            {
                throw new FormatException("\"" + path + "\" is not a model file: its root element is not <Model>.");
            }
            return new ModelFile(document);
        }

        /// <summary>A model with no objects, whose replication goes on until the run is ended.</summary>
        internal static ModelFile CreateNew()
        {
            XmlDocument document = new XmlDocument();
            document.AppendChild(document.CreateElement("Model"));
            return new ModelFile(document);
        }

        internal void Save(string path)
        {
            m_document.Save(path);
        }

        private XmlElement Root
        {
            get { return m_document.DocumentElement; }
        }

        internal double RunLength
        {
            get { return Root.HasAttribute("runLength") ? Number(Root, "runLength") : double.PositiveInfinity; }
        }

        internal int Replications
        {
            get { return Root.HasAttribute("replications") ? int.Parse(Root.GetAttribute("replications"), CultureInfo.InvariantCulture) : 1; }
        }

        internal EngineTimeUnits BaseTimeUnits
        {
            get { return Root.HasAttribute("baseTimeUnits") ? (EngineTimeUnits)Enum.Parse(typeof(EngineTimeUnits), Root.GetAttribute("baseTimeUnits"), true) : DefaultTimeUnits; }
        }

        /// <summary>The calendar time of simulated time 0, or null when the file gives none.</summary>
        internal DateTime? StartDate
        {
            get { return Root.HasAttribute("startDate") ? DateTime.Parse(Root.GetAttribute("startDate"), CultureInfo.InvariantCulture) : (DateTime?)null; }
        }

        internal string VisualizationFileName
        {
            get { return Root.GetAttribute("visualization"); }
            set { Root.SetAttribute("visualization", value ?? string.Empty); }
        }

        /// <summary>The IDs of the objects of an object space, in file order.</summary>
        internal List<string> GetObjectNames(int space)
        {
            List<string> names = new List<string>();
            foreach (XmlElement obj in GetObjects(space))
            {
                names.Add(obj.GetAttribute("name"));
            }
            return names;
        }

        /// <summary>
        /// One string[] row per object of the space: its ID, then one XML fragment per property ("Data Type": Real;
        /// "Name": the quoted name; the array indexes and any other property: empty, the objects being scalars).
        /// </summary>
        internal object[] GetObjectRows(int space, string[] properties)
        {
            List<object> rows = new List<object>();
            foreach (XmlElement obj in GetObjects(space))
            {
                string name = obj.GetAttribute("name");
                string[] row = new string[properties.Length + 1];
                row[0] = name;
                for (int i = 0; i < properties.Length; i++)
                {
                    string value = string.Empty;
                    if (properties[i] == "Data Type")
                    {
                        value = "Real";
                    }
                    else if (properties[i] == "Name")
                    {
                        value = "\"" + name + "\"";
                    }
                    string tag = properties[i].Replace(" ", string.Empty);
                    row[i + 1] = (value.Length == 0) ? "<" + tag + "/>" : "<" + tag + ">" + value + "</" + tag + ">";
                }
                rows.Add(row);
            }
            return rows.ToArray();
        }

        /// <summary>One object[4] per object of a space with an elements type: {type, name, data type, dimensions}.</summary>
        internal object[] GetElements()
        {
            List<object> elements = new List<object>();
            foreach (XmlElement space in Root.SelectNodes("Space"))
            {
                string type = space.GetAttribute("elements");
                if (type.Length > 0)
                {
                    foreach (XmlElement obj in space.SelectNodes("Object"))
                    {
                        elements.Add(new object[] { type, obj.GetAttribute("name"), RealDataType, 0 });
                    }
                }
            }
            return elements.ToArray();
        }

        /// <summary>
        /// One object[3] per module definition named by a space: {name, string[] instance names, {prompts,
        /// expressions}}; the file defines no custom prompts or expressions, so both are empty.
        /// </summary>
        internal object[] GetModuleDefinitions()
        {
            List<string> modules = new List<string>();
            Dictionary<string, List<string>> instances = new Dictionary<string, List<string>>();
            foreach (XmlElement space in Root.SelectNodes("Space"))
            {
                string module = space.GetAttribute("module");
                if (module.Length > 0)
                {
                    if (!instances.ContainsKey(module))
                    {
                        modules.Add(module);
                        instances.Add(module, new List<string>());
                    }
                    foreach (XmlElement obj in space.SelectNodes("Object"))
                    {
                        instances[module].Add(obj.GetAttribute("name"));
                    }
                }
            }

            object[] definitions = new object[modules.Count];
            for (int i = 0; i < modules.Count; i++)
            {
                definitions[i] = new object[] { modules[i], instances[modules[i]].ToArray(), new object[] { new object[0], new object[0] } };
            }
            return definitions;
        }

        internal List<string> GetRecordedStatusExpressions()
        {
            List<string> expressions = new List<string>();
            foreach (XmlElement expression in Root.SelectNodes("StatusExpression"))
            {
                expressions.Add(expression.InnerText.Trim());
            }
            return expressions;
        }

        /// <summary>The value rule (start + rate * t) of an object, or of one of its functions.</summary>
        internal Func<double, double> GetRule(string name, string function)
        {
            foreach (XmlElement obj in Root.SelectNodes("Space/Object"))
            {
                if (string.Equals(obj.GetAttribute("name"), name, StringComparison.OrdinalIgnoreCase))
                {
                    XmlElement rule = obj;
                    foreach (XmlElement candidate in obj.SelectNodes("Function"))
                    {
                        if (string.Equals(candidate.GetAttribute("name"), function, StringComparison.OrdinalIgnoreCase))
                        {
                            rule = candidate;
                        }
                    }
                    double start = Number(rule, "start");
                    double rate = Number(rule, "rate");
                    return t => start + rate * t;
                }
            }
            throw new FormatException("The model has no object \"" + name + "\".");
        }

        private IEnumerable<XmlElement> GetObjects(int space)
        {
            foreach (XmlElement spaceElement in Root.SelectNodes("Space"))
            {
                if ((int)Enum.Parse(typeof(SimanObjectSpace), spaceElement.GetAttribute("name"), true) == space)
                {
                    foreach (XmlElement obj in spaceElement.SelectNodes("Object"))
                    {
                        yield return obj;
                    }
                }
            }
        }

        private static double Number(XmlElement element, string attribute)
        {
            return element.HasAttribute(attribute) ? double.Parse(element.GetAttribute(attribute), NumberStyles.Float, CultureInfo.InvariantCulture) : 0.0;
        }
    }

    /// <summary>
    /// Parses a status expression against a model file into its value as a function of simulated time.
    /// </summary>
    internal sealed class Formula
    {
        private const string Delimiters = "+-*/(),";

        private readonly string m_text;
        private readonly ModelFile m_model;
        private int m_position;

        private Formula(string text, ModelFile model)
        {
            m_text = text;
            m_model = model;
        }

        /// <summary>The expression's value as a function of simulated time, or null when the model cannot evaluate it.</summary>
        internal static Func<double, double> TryParse(string text, ModelFile model)
        {
            try
            {
                Formula parser = new Formula(text, model);
                Func<double, double> formula = parser.ParseSum();
                parser.SkipBlanks();
                if (parser.m_position < text.Length)
                {
                    throw new FormatException("Unexpected '" + text[parser.m_position] + "' at " + parser.m_position + ".");
                }
                return formula;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        private Func<double, double> ParseSum()
        {
            Func<double, double> left = ParseProduct();
            while (true)
            {
                Func<double, double> l = left;
                if (Take('+'))
                {
                    Func<double, double> r = ParseProduct();
                    left = t => l(t) + r(t);
                }
                else if (Take('-'))
                {
                    Func<double, double> r = ParseProduct();
                    left = t => l(t) - r(t);
                }
                else
                {
                    return left;
                }
            }
        }

        private Func<double, double> ParseProduct()
        {
            Func<double, double> left = ParseFactor();
            while (true)
            {
                Func<double, double> l = left;
                if (Take('*'))
                {
                    Func<double, double> r = ParseFactor();
                    left = t => l(t) * r(t);
                }
                else if (Take('/'))
                {
                    Func<double, double> r = ParseFactor();
                    left = t => l(t) / r(t);
                }
                else
                {
                    return left;
                }
            }
        }

        private Func<double, double> ParseFactor()
        {
            if (Take('-'))
            {
                Func<double, double> operand = ParseFactor();
                return t => -operand(t);
            }
            if (Take('('))
            {
                Func<double, double> inner = ParseSum();
                Expect(')');
                return inner;
            }

            string word = ReadWord();
            if (Take('('))
            {
                string name = ReadWord();
                Expect(')');
                return m_model.GetRule(name, word);
            }
            double number;
            if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return t => number;
            }
            return m_model.GetRule(word, null);
        }

        private string ReadWord()
        {
            int start = m_position;
            while (m_position < m_text.Length && Delimiters.IndexOf(m_text[m_position]) < 0)
            {
                m_position++;
            }
            string word = m_text.Substring(start, m_position - start).Trim();
            if (word.Length == 0)
            {
                throw new FormatException("A number or a name is missing at " + start + ".");
            }
            return word;
        }

        private void SkipBlanks()
        {
            while (m_position < m_text.Length && char.IsWhiteSpace(m_text[m_position]))
            {
                m_position++;
            }
        }

        private bool Take(char c)
        {
            SkipBlanks();
            if (m_position < m_text.Length && m_text[m_position] == c)
            {
                m_position++;
                return true;
            }
            return false;
        }

        private void Expect(char c)
        {
            if (!Take(c))
            {
                throw new FormatException("'" + c + "' is missing at " + m_position + ".");
            }
        }
    }
}

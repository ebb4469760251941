/*
 * Turns simulation-model object data into expression-builder symbols and converts the small XML
 * fragments and object-kind names that data uses. Modules fetches the Variable, Expression and
 * Attribute object lists from ArenaServiceProvider once, in its constructor, and answers type and
 * index lookups from those lists. Its Store methods create ExprnBldrSymbol entries through the
 * shared ExpressionSymbols, file each module symbol under both its module kind and that kind's
 * list kind, and record module statistics through ExprnStats. The ref outputs of
 * GetUserSymbolInformation have the same types as the DataType and Indices parameters of
 * StoreUserDefinedVars. Utility is stateless, and Modules uses it to parse XML values and map
 * names to SIMANObjectIDs.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;
using ESL.DataExchange;
using DataSchema;



namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// Registers user-defined variables, arrays and module symbols into the ExpressionSymbols and
    /// ExprnStats given to the constructor, and answers data type and array rank lookups for named
    /// Variable, Expression and Attribute objects.
    /// </summary>
    public class Modules
    {
        private const int PATH = 0;
        private const int NAME = 1;
        private const int EXPRESSION = 2;

        /// <summary>
        /// Column positions within each row of the object lists. Column 0 holds the object's name
        /// and columns 1 to 3 follow the order of the three property names requested in the
        /// constructor.
        /// </summary>
        private const int SIMANID = 0;
        private const int DATATYPE = 1;
        private const int XIDX = 2;
        private const int YIDX = 3;

        /// <summary>
        /// Shared registries owned by the caller. Every symbol and statistic this class creates is
        /// written into them rather than kept here.
        /// </summary>
        private ExpressionSymbols m_ExprnSymbols;
        private ExprnStats m_ExprnStats;

        /// <summary>
        /// Rows fetched once in the constructor, one list per object space. No method here
        /// refreshes them, so lookups see the objects as they were at construction.
        /// </summary>
        private List<string[]> m_VariableInfo;
        private List<string[]> m_ExpressionInfo;
        private List<string[]> m_AttributeInfo;

        /// <summary>
        /// Both collaborators are stored as given and the three object lists are fetched at once,
        /// so the provider must be ready when a Modules instance is built.
        /// </summary>
        public Modules(ExpressionSymbols ExprnSymbols, ExprnStats ExpStats)
        {
            m_ExprnSymbols = ExprnSymbols;
            m_ExprnStats = ExpStats;

            // The order of the property names fixes the row layout read through DATATYPE, XIDX and
            // YIDX. Reordering this array without changing those constants would swap data type
            // and index values.
            m_VariableInfo = ArenaServiceProvider.Instance.GetSimanObjectsList(SimanObjectSpace.Variable, new string[] { "Data Type", 
                                                                                                               "1-D Array Index", 
                                                                                                               "2-D Array Index" });
            m_ExpressionInfo = ArenaServiceProvider.Instance.GetSimanObjectsList(SimanObjectSpace.Expression, new string[] { "Data Type", 
                                                                                                                 "1-D Array Index", 
                                                                                                                 "2-D Array Index" });
            m_AttributeInfo = ArenaServiceProvider.Instance.GetSimanObjectsList(SimanObjectSpace.Attribute, new string[] { "Data Type", 
                                                                                                             "1-D Array Index", 
                                                                                                             "2-D Array Index" });
        }


        /// <summary>
        /// Looks up SymbolName in the list for ModDefName and reports its data type and array rank
        /// (0, 1 or 2). The method returns false only when ModDefName is not one of the three
        /// supported kinds, and then the ref arguments are left alone. A supported kind returns
        /// true even when the symbol is absent. In that case the empty strings convert to Undefined
        /// and 0, so callers cannot tell "not found" from "found, native scalar" by the return
        /// value.
        /// </summary>
        public bool GetUserSymbolInformation(string ModDefName, string SymbolName, ref ExprnBldrDataType DataType, ref int Indices)
        {
            // The kind match is exact and case-sensitive, so "variable" returns false. This
            // differs from Utility.NameToSimanObjectID, which upper-cases its input first.
            if ((ModDefName == "Variable") || (ModDefName == "Expression") || (ModDefName == "Attribute"))
            {
                string XMLDataType = string.Empty;
                string XMLXIndex = string.Empty;
                string XMLYIndex = string.Empty;
                bool Found = false;
                int i = 0;
                List<string[]> vecInfo = null;

                if (ModDefName == "Variable") vecInfo = m_VariableInfo;
                else if (ModDefName == "Expression") vecInfo = m_ExpressionInfo;
                else if (ModDefName == "Attribute") vecInfo = m_AttributeInfo;
                else vecInfo = m_VariableInfo;

                // Linear scan that stops at the first row whose name matches, so a duplicate name
                // later in the list is never read.
                while ((Found == false) && (i < vecInfo.Count))
                {
                    // The name comparison is ordinal and case-sensitive.
                    if (SymbolName == vecInfo[i][SIMANID])
                    {
                        XMLDataType = vecInfo[i][DATATYPE];
                        XMLXIndex = vecInfo[i][XIDX];
                        XMLYIndex = vecInfo[i][YIDX];
                        Found = true;
                    }

                    i++;
                }

                // The raw property strings are parsed only after the scan. For example, an X index
                // element with content and an empty Y index element give Indices 1.
                DataType = Utility.XMLToDataType(XMLDataType);
                Indices = Utility.XMLToIndices(XMLXIndex, XMLYIndex);

                return (true);
            }

            return (false);
        }

		/// <summary>
		/// Adds one user variable or array symbol named ModuleName. The symbol is filed under the
		/// module kind from ModDefName and also under that kind's list kind. Array symbols get one
		/// unnamed-type parameter per dimension so the builder can ask for index arguments.
		/// </summary>
		public void StoreUserDefinedVars(string ModDefName, 
                                         string ModuleName, 
                                         object[] Repls, 
                                         ExprnBldrDataType DataType, 
                                         int Indices)
        {
            string SymDescr = string.Empty;
            ExprnBldrSymbolType SymType = ExprnBldrSymbolType.Undefined;
            ExprnBldrSymbol TmpSym = null;

            // An Indices value outside 0–2 leaves SymType Undefined and SymDescr empty, and the
            // symbol is still added.
            switch (Indices)
            {
                case (0):
                    SymType = ExprnBldrSymbolType.UserVariable;
                    SymDescr = "Variable";
                    break;

                case (1):
                    SymType = ExprnBldrSymbolType.UserArray;
                    SymDescr = "Array";
                    break;

                case (2):
                    SymType = ExprnBldrSymbolType.UserArray;
                    SymDescr = "Array";
                    break;
            }

			// The symbol's text and description come from ModuleName and the rank, and the data
			// type is passed through unchanged. For Indices 1 and 2 the description is the same,
			// "Array"; the rank shows only in the parameters added below.
			TmpSym = m_ExprnSymbols.AddSymbol(ModuleName, SymDescr, SymType, 
                                              DataType, "None", SemanticType.Undefined,null, null);
			// Worked case: ModDefName "Variable" upper-cases to VariableModules, and
			// ModuleToElement maps that to VariablesList, so the symbol appears in both quick
			// lists. An unrecognised ModDefName makes both calls pass SIMANObjectIDs.Undefined.
			m_ExprnSymbols.AddToQuickList(Utility.NameToSimanObjectID(ModDefName), TmpSym);
            m_ExprnSymbols.AddToQuickList(Utility.ModuleToElement(Utility.NameToSimanObjectID(ModDefName)), TmpSym);

            if (TmpSym != null)
            {
                // Ordinal 0 is the first index and ordinal 1 is the second. Both are typed Real,
                // required and not repeating. An Indices value above 2 still gets the first index
                // parameter but not the second.
                if (Indices > 0)
                {
                    TmpSym.AddParameter("1-D Array Index", string.Empty, 0, 
										ExprnBldrDataType.Real, SIMANObjectIDs.Undefined, 
                                        false, false);
                }

                if (Indices == 2)
                {
                    TmpSym.AddParameter("2-D Array Index", string.Empty, 1, 
										ExprnBldrDataType.Real, SIMANObjectIDs.Undefined, 
                                        false, false);
                }
            }
        }

        /// <summary>
        /// Registers a module instance as a Real user variable, then one ArenaVariable symbol per
        /// entry in Repls, and finally hands the module to ExprnStats. Each Repls entry must be an
        /// object[] with at least six items: item 2 is a string pattern, item 3 a SemanticType, and
        /// items 4 and 5 strings passed through to AddSymbol. Any other shape throws an
        /// invalid-cast or index exception part way through the loop, after the earlier symbols are
        /// already added.
        /// </summary>
        public void StoreUserDefinedMods(string ModDefName, string ModuleName, object[] Repls)
        {
            object[] stat;
            StringBuilder AttribName = new StringBuilder();
            string DataName = string.Empty;
            string DataVal = string.Empty;
            int OpenParenPos;
            int Dot;

            // The module symbol itself is always Real and scalar here, unlike
            // StoreUserDefinedVars, which takes the type and rank from the caller.
            ExprnBldrSymbol TmpSym = m_ExprnSymbols.AddSymbol(ModuleName, "Variable", 
                ExprnBldrSymbolType.UserVariable, ExprnBldrDataType.Real, "None", 
                SemanticType.Undefined,null, null);

            m_ExprnSymbols.AddToQuickList(Utility.NameToSimanObjectID(ModDefName), TmpSym);
            m_ExprnSymbols.AddToQuickList(Utility.ModuleToElement(Utility.NameToSimanObjectID(ModDefName)), TmpSym);


            // Each pattern is handled in one of two ways. A pattern with '(' after its first
            // character is treated as a function form, and only its dotted tail is kept. Any other
            // pattern is used as a name after substituting the module name.
            for (int i = 0; i < Repls.Length; i++)
            {
                stat = (object[])Repls[i];

                DataVal = (string)stat[2];
                OpenParenPos = DataVal.IndexOf('(');

                // A '(' at position 0 gives 0, which fails the test, so such a pattern falls
                // through to the plain-name branch like a pattern with no '(' at all.
                if (OpenParenPos > 0)
                {
                    DataName = string.Empty;
                    // This is the first '.' anywhere in the pattern, not only after the '('. A
                    // function form with no dot adds no symbol.
                    Dot = DataVal.IndexOf('.');

                    if (Dot >= 0)
                    {
                        // The slice runs from the dot up to the last character and leaves the last
                        // character out. Example: pattern "F(x.Y)" with ModuleName "Line1" has its
                        // dot at 3 and length 6. Substring(3, 2) gives ".Y", and the symbol is
                        // named "Line1.Y".
                        DataName = DataVal.Substring(Dot, DataVal.Length - Dot - 1);
                        AttribName.Clear();
                        AttribName.Append(ModuleName);
                        AttribName.Append(DataName);

                        DataName = AttribName.ToString();
                        m_ExprnSymbols.AddSymbol(DataName, "Variable", ExprnBldrSymbolType.ArenaVariable, 
                                                 ExprnBldrDataType.Real, (string)stat[5], 
                                                 (SemanticType)stat[3], ModuleName, 
                                                 (string)stat[4]);
                    }
                }
                else
                {
                    // Every "%1" is replaced by the module name. For example, with ModuleName
                    // "Line1", "%1.Busy" becomes "Line1.Busy". A pattern without "%1" is
                    // registered as written, so the same name may be added once per module.
                    if (DataVal.Contains("%1")) DataVal = DataVal.Replace("%1", ModuleName);

                    m_ExprnSymbols.AddSymbol(DataVal, "Variable", ExprnBldrSymbolType.ArenaVariable, 
                                             ExprnBldrDataType.Real, (string)stat[5], 
                                             (SemanticType)stat[3], ModuleName, 
                                             (string)stat[4]);
                }
            }

            // Statistics are recorded after all symbols for the module have been added.
            m_ExprnStats.AddStats(ModDefName, ModuleName);
        }
    }

    /// <summary>
    /// One expression-builder entry: its text, description, kind, data type, semantic type and
    /// string tags, plus an ordinal-keyed parameter table. Everything except the parameter table is
    /// fixed at construction.
    /// </summary>
    public class ExprnBldrSymbol
    {
        private string m_Expression;
        private string m_Description;
        private ExprnBldrSymbolType m_SymbolType;
        private ExprnBldrDataType m_DataType;
        private SemanticType m_SemanticType;
        private string m_processID = null;
        private string m_category = null;
        /// <summary>
        /// Keys are zero-based argument positions. The dictionary is created in the constructor, so
        /// it is never null.
        /// </summary>
        private Dictionary<int, ExprnBldrFuncParam> m_Parameters;
        private string m_dataTypeName = null;

        public string Expression
        {
            get
            {
                return m_Expression;
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }
        }

        public ExprnBldrSymbolType SymbolType
        {
            get
            {
                return m_SymbolType;
            }
        }

        public ExprnBldrDataType DataType
        {
            get
            {
                return m_DataType;
            }
        }

        public string DataTypeName
        {
            get
            {
                return m_dataTypeName;
            }
        }

        public SemanticType SemanticType
        {
            get
            {
                return m_SemanticType;
            }
        }

        public string ProcessID
        {
            get
            {
                return m_processID;
            }
        }

        public string Category
        {
            get
            {
                return m_category;
            }
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy. Callers that add or remove entries
        /// change this symbol's parameters directly and bypass AddParameter's duplicate check.
        /// </summary>
        public Dictionary<int, ExprnBldrFuncParam> Parameters
        {
            get
            {
                return m_Parameters;
            }
        }

        public ExprnBldrSymbol(string SymExprn, 
                               string SymDescr, 
                               ExprnBldrSymbolType SymType, 
                               ExprnBldrDataType SymDataType, 
                               SemanticType SymSemanticType,
                               string processID,
                               string category,
                               string dataTypeName)
        {
            m_Expression = SymExprn;
            m_Description = SymDescr;
            m_SymbolType = SymType;
            m_DataType = SymDataType;
            m_SemanticType = SymSemanticType;
            m_processID = processID;
            m_category = category;
            m_dataTypeName = dataTypeName;

            m_Parameters = new Dictionary<int, ExprnBldrFuncParam>();
        }

        /// <summary>
        /// Adds a parameter at OrdinalPos only if that position is still free. A second call for
        /// the same position is silently ignored, so the first definition wins and its Name and
        /// Type stay in place.
        /// </summary>
        public void AddParameter(string Name, 
                                 string Description, 
                                 int OrdinalPos, 
                                 ExprnBldrDataType ParamDataType, 
								 SIMANObjectIDs ExpectedSym, 
                                 bool Optional, 
                                 bool Repeats)
        {
            if (!m_Parameters.ContainsKey(OrdinalPos))
            {
                ExprnBldrFuncParam Param = new ExprnBldrFuncParam();

                Param.Name = Name;
                Param.Description = Description;
                Param.OrdinalPos = OrdinalPos;
                Param.Type = ParamDataType;
                Param.ExpectedSym = ExpectedSym;
                Param.Optional = Optional;
                Param.Repeats = Repeats;

                m_Parameters.Add(Param.OrdinalPos, Param);
            }
        }

        /// <summary>
        /// A missing ordinal throws KeyNotFoundException inside the try block. The catch turns that
        /// into Undefined, so an absent parameter and a declared native one both return Undefined.
        /// </summary>
        public ExprnBldrDataType GetParameterType(int OrdinalPos)
        {
            try
            {
                return m_Parameters[OrdinalPos].Type;
            }
            catch
            {
                return ExprnBldrDataType.Undefined;
            }
        }

        /// <summary>
        /// Writes the type name of the parameter at OrdinalPos into DataType. The method returns
        /// false only when no parameter has that ordinal, and then DataType is unchanged. A type
        /// other than the three in the switch also returns true with DataType unchanged, so callers
        /// should seed DataType before the call.
        /// </summary>
        public bool GetParamTypeString(int OrdinalPos, ref string DataType)
        {
            try
            {
                switch (m_Parameters[OrdinalPos].Type)
                {
                    case (ExprnBldrDataType.Real):
                        DataType = "Real";
                        break;
                    case (ExprnBldrDataType.String):
                        DataType = "String";
                        break;
                    // Undefined is shown as "Native", the reverse of Utility.XMLToDataType, which
                    // reads "Native" as Undefined.
                    case (ExprnBldrDataType.Undefined):
                        DataType = "Native";
                        break;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Immutable triple of tree path, display name and expression text. Each value is set once in
    /// the constructor and only exposed through getters.
    /// </summary>
    public class ExprnTreeItem
    {
        private string m_Path;
        private string m_Name;
        private string m_Expression;

        public ExprnTreeItem(string Path, string Name, string Expression)
        {
            m_Path = Path;
            m_Name = Name;
            m_Expression = Expression;
        }

        public string Path
        {
            get
            {
                return m_Path;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        public string Expression
        {
            get
            {
                return m_Expression;
            }
        }
    }

    /// <summary>
    /// Stateless helpers for reading small XML fragments and for mapping between object-kind names
    /// and SIMANObjectIDs. All methods are pure functions of their arguments.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Classifies by substring. The checks run in order Real, String, Native, so a value
        /// containing both "Real" and "String" yields Real. Empty, unrecognised and "Native" input
        /// all yield Undefined, and null throws because Contains is called on it.
        /// </summary>
        public static ExprnBldrDataType XMLToDataType(string XMLDataType)
        {
            ExprnBldrDataType DataType = ExprnBldrDataType.Undefined;

            if (XMLDataType.Contains("Real")) DataType = ExprnBldrDataType.Real;
            else if (XMLDataType.Contains("String")) DataType = ExprnBldrDataType.String;
            else if (XMLDataType.Contains("Native")) DataType = ExprnBldrDataType.Undefined;

            return DataType;
        }

        /// <summary>
        /// Converts XML Table dimensional data into Dimension object
        /// </summary>
        /// <param name="XMLData">XMLData for Row/Column indices</param>
        /// <returns></returns>
        public static Tuple<int, int> XMLToDimension(string XMLData)
        {
            // Table Dimensions composed of Data in the form 'N1..N2'
            string strDims = XMLToData(XMLData);

            // Regex to match dimensional data for Rows/Cols e.g. '2..10', '1..3'
            Regex regex = new Regex(@"([0-9]{1,})([\.]{2}([0-9]{1,})){0,1}");

            // The pattern is unanchored, and only its first match is used. Example: "<D>3..7</D>"
            // reduces to "3..7", so group 1 is "3" and group 3 is "7", giving (3, 7).
            Match mRows = regex.Match(strDims);

            if (mRows.Success)
            {
                string szMin = mRows.Groups[1].Value;
                string szMax = mRows.Groups[3].Value;

                int Min = 0;
                int Max = 0;

                // A lone number is read as a count starting at 1. Example: "5" gives (1, 5).
                if (string.IsNullOrEmpty(szMax))
                {
                    Min = 1;
                    // TryParse leaves 0 when the digits overflow an int. For example,
                    // "99999999999" gives (1, 0).
                    int.TryParse(szMin, out Max);
                }
                else
                {
                    int.TryParse(szMin, out Min);
                    int.TryParse(szMax, out Max);
                }

                return new Tuple<int, int>(Min, Max);
            }

            // Empty data or data without digits gives (0, 0), which cannot be told apart from the
            // explicit range "0..0".
            return new Tuple<int, int>(0, 0);
        }

        /// <summary>
        /// Counts array dimensions from the X and Y index fragments, giving 0, 1 or 2. The Y
        /// fragment is consulted only when the X fragment counts, so a Y index alone still gives 0.
        /// </summary>
        public static int XMLToIndices(string XMLXIndex, string XMLYIndex)
        {
            int Indices = 0;

            // The test passes when the first '>' is not the last character. Example:
            // "<Idx>3</Idx>" counts and a self-closing "<Idx/>" does not. A non-empty string with
            // no '>' also passes, because -1 is less than Length - 1, while an empty string fails,
            // because -1 is not less than -1. Only the first '>' is checked, so "<Idx></Idx>"
            // counts too.
            if (XMLXIndex.IndexOf('>') < XMLXIndex.Length - 1) 
            {
                Indices = Indices + 1;

                if (XMLYIndex.IndexOf('>') < XMLYIndex.Length - 1) 
                    Indices = Indices + 1;
            }

            return Indices;
        }

        /// <summary>
        /// Returns the text between the first '&gt;' and the next '&lt;', with double quotes
        /// trimmed from both ends. Whitespace is kept. Example: &lt;A&gt;"5"&lt;/A&gt; has Start 3
        /// and the next '&lt;' at 6, so it yields "\"5\"", which trims to "5".
        /// </summary>
        public static string XMLToData(string XMLData)
        {
            string RetValue = string.Empty;
            int Start = 0;
            int Length = 0;

            // Empty input fails here (-1 is not less than -1) and returns an empty string. Without
            // any '>', Start becomes 0.
            if (XMLData.IndexOf('>') < XMLData.Length - 1)
            {
                Start = XMLData.IndexOf('>') + 1;

                // This gate looks at the first '<' in the whole string, while the length below
                // uses the first '<' at or after Start.
                if (XMLData.IndexOf('<') < XMLData.Length - 1)
                {
                    // With no '<' after Start, IndexOf gives -1 and Length goes negative. The
                    // check below then leaves the result empty instead of letting Substring throw.
                    Length = XMLData.IndexOf('<', Start) - Start;

                    if (Length > 0) 
                        RetValue = XMLData.Substring(Start, Length);
                }
            }

            return RetValue.Trim(new char[] { '"' });
        }

        /// <summary>
        /// Reads a table of string rows from XML shaped as Tuple elements holding Value elements,
        /// whatever the root is named. Example:
        /// &lt;T&gt;&lt;Tuple&gt;&lt;Value&gt;1&lt;/Value&gt;&lt;Value&gt;2&lt;/Value&gt;&lt;/Tuple&gt;&lt;Tuple&gt;&lt;Value&gt;3&lt;/Value&gt;&lt;/Tuple&gt;&lt;/T&gt;
        /// yields [["1","2"],["3"]]. Rows may have different lengths.
        /// </summary>
        public static string[][] XMLToInitValues(string XMLData)
        {
            List<string[]> TableValues = new List<string[]>();
            List<string> TupleValues = new List<string>();
            System.Xml.XmlReader xrXmlData = null;
            StringReader srXmlInitVals = new StringReader(XMLData);

            xrXmlData = System.Xml.XmlReader.Create(srXmlInitVals);
            // MoveToContent skips any declaration, comments and whitespace so the loop starts on
            // the root element.
            xrXmlData.MoveToContent();

            while (!xrXmlData.EOF)
            {
                if (xrXmlData.NodeType == System.Xml.XmlNodeType.Element &&
                    xrXmlData.Name == "Value")
                {
                    // ReadElementString already moves the reader past the Value element. Calling
                    // Read here as well would skip the node that follows, which could be the
                    // closing Tuple tag.
                    TupleValues.Add(xrXmlData.ReadElementString());
                }
                else if (xrXmlData.NodeType == System.Xml.XmlNodeType.EndElement &&
                    xrXmlData.Name == "Tuple")
                {
                    // A row is only emitted on a closing Tuple tag. A self-closing <Tuple/>
                    // produces no EndElement node and so adds no row, and Value elements after the
                    // last closing Tuple are dropped.
                    TableValues.Add(TupleValues.ToArray());
                    TupleValues.Clear();
                    xrXmlData.Read();
                }
                else
                {
                    xrXmlData.Read();
                }
            }

            xrXmlData.Close();

            return TableValues.ToArray();
        }

        /// <summary>
        /// Maps a kind name to its ID without regard to case, by upper-casing first. Singular names
        /// map to the per-module IDs and plural names to the list IDs, so "Queue" and "QUEUES" give
        /// different results. Null input throws on ToUpper.
        /// </summary>
        public static SIMANObjectIDs NameToSimanObjectID(string Name)
        {
            switch (Name.ToUpper())
            {
                case ("BEGIN"):
                    return (SIMANObjectIDs.BeginList);

                case ("PROJECT"):
                    return (SIMANObjectIDs.ProjectList);

                case ("DISCRETE"):
                    return (SIMANObjectIDs.DiscreteList);

                case ("CONTINUOUS"):
                    return (SIMANObjectIDs.ContinuousList);

                case ("INCLUDE"):
                    return (SIMANObjectIDs.IncludeList);

                case ("ATTRIBUTE"):
                    return (SIMANObjectIDs.AttributeModules);

                case ("ATTRIBUTES"):
                    return (SIMANObjectIDs.AttributesList);

                case ("FILE"):
                    return (SIMANObjectIDs.FileModules);

                case ("FILES"):
                    return (SIMANObjectIDs.FilesList);

                case ("PARAMETERS"):
                    return (SIMANObjectIDs.ParametersList);

                case ("SCHEDULE"):
                    return (SIMANObjectIDs.ScheduleModules);

                case ("SCHEDULES"):
                    return (SIMANObjectIDs.SchedulesList);

                case ("TABLES"):
                    return (SIMANObjectIDs.TablesList);

                case ("STATICS"):
                    return (SIMANObjectIDs.StaticsList);

                case ("STORAGE"):
                    return (SIMANObjectIDs.StorageModules);

                case ("STORAGES"):
                    return (SIMANObjectIDs.StoragesList);

                case ("VARIABLE"):
                    return (SIMANObjectIDs.VariableModules);

                case ("VARIABLES"):
                    return (SIMANObjectIDs.VariablesList);

                case ("SEEDS"):
                    return (SIMANObjectIDs.SeedsList);

                case ("SYNONYMS"):
                    return (SIMANObjectIDs.SynonymsList);

                case ("INTERSECTIONS"):
                    return (SIMANObjectIDs.IntersectionsList);

                case ("QUEUE"):
                    return (SIMANObjectIDs.QueueModules);

                case ("QUEUES"):
                    return (SIMANObjectIDs.QueuesList);

                case ("PICTURES"):
                    return (SIMANObjectIDs.PicturesList);

                case ("RECIPES"):
                    return (SIMANObjectIDs.RecipesList);

                case ("RANKINGS"):
                    return (SIMANObjectIDs.RankingsList);

                case ("FAILURE"):
                    return (SIMANObjectIDs.FailureModules);

                case ("FAILURES"):
                    return (SIMANObjectIDs.FailuresList);

                case ("STATESET"):
                    return (SIMANObjectIDs.StateSetModules);

                case ("STATESETS"):
                    return (SIMANObjectIDs.StatesetsList);

                case ("RESOURCE"):
                    return (SIMANObjectIDs.ResourceModules);

                case ("RESOURCES"):
                    return (SIMANObjectIDs.ResourcesList);

                case ("STATION"):
                    return (SIMANObjectIDs.StationModules);

                case ("STATIONS"):
                    return (SIMANObjectIDs.StationsList);

                case ("DISTANCE"):
                    return (SIMANObjectIDs.DistanceModules);

                case ("DISTANCES"):
                    return (SIMANObjectIDs.DistancesList);

                case ("LINKS"):
                    return (SIMANObjectIDs.LinksList);

                case ("NETWORK"):
                    return (SIMANObjectIDs.NetworkModules);

                case ("NETWORKS"):
                    return (SIMANObjectIDs.NetworksList);

                case ("REDIRECTS"):
                    return (SIMANObjectIDs.RedirectsList);

                case ("TRANSPORTER"):
                    return (SIMANObjectIDs.TransporterModules);

                case ("TRANSPORTERS"):
                    return (SIMANObjectIDs.TransportersList);

                case ("SEGMENT"):
                    return (SIMANObjectIDs.SegmentModules);

                case ("SEGMENTS"):
                    return (SIMANObjectIDs.SegmentsList);

                case ("CONVEYOR"):
                    return (SIMANObjectIDs.ConveyorModules);

                case ("CONVEYORS"):
                    return (SIMANObjectIDs.ConveyorsList);

                case ("SEQUENCE"):
                    return (SIMANObjectIDs.SequenceModules);

                case ("SEQUENCES"):
                    return (SIMANObjectIDs.SequencesList);

                case ("CSTATS"):
                    return (SIMANObjectIDs.CstatsList);

                case ("EVENTS"):
                    return (SIMANObjectIDs.EventsList);

                case ("INITIALIZE"):
                    return (SIMANObjectIDs.InitializeList);

                case ("RULES"):
                    return (SIMANObjectIDs.RulesList);

                case ("COUNTERS"):
                    return (SIMANObjectIDs.CountersList);

                case ("TALLIES"):
                    return (SIMANObjectIDs.TalliesList);

                case ("DSTATS"):
                    return (SIMANObjectIDs.DstatsList);

                case ("FREQUENCIES"):
                    return (SIMANObjectIDs.FrequenciesList);

                case ("OUTPUTS"):
                    return (SIMANObjectIDs.OutputsList);

                case ("REPLICATE"):
                    return (SIMANObjectIDs.ReplicateList);

                case ("ARRIVALS"):
                    return (SIMANObjectIDs.ArrivalsList);

                case ("EXPRESSION"):
                    return (SIMANObjectIDs.ExpressionModules);

                case ("EXPRESSIONS"):
                    return (SIMANObjectIDs.ExpressionsList);

                case ("SET"):
                    return (SIMANObjectIDs.SetModules);

                // Multi-word module names keep their single space. "ADVANCEDSET" or "ADVANCED
                // SET" fall to the default.
                case ("ADVANCED SET"):
                    return (SIMANObjectIDs.AdvancedSetModules);

                case ("REGULATOR SET"):
                    return (SIMANObjectIDs.RegulatorSetModules);

                case ("SETS"):
                    return (SIMANObjectIDs.SetsList);

                case ("DISTRIBUTIONS"):
                    return (SIMANObjectIDs.DistributionsList);

                case ("TRACE"):
                    return (SIMANObjectIDs.TraceList);

                case ("BLOCKAGES"):
                    return (SIMANObjectIDs.BlockagesList);

                case ("NICKNAMES"):
                    return (SIMANObjectIDs.NicknamesList);

                case ("LEVELS"):
                    return (SIMANObjectIDs.LevelsList);

                case ("RATES"):
                    return (SIMANObjectIDs.RatesList);

                case ("REPORTS"):
                    return (SIMANObjectIDs.ReportsList);

                case ("REPORTLINES"):
                    return (SIMANObjectIDs.ReportLinesList);

                case ("TASKS"):
                    return (SIMANObjectIDs.TasksList);

                case ("EQUIPMENT"):
                    return (SIMANObjectIDs.EquipmentList);

                case ("CONTROL"):
                    return (SIMANObjectIDs.ControlList);

                case ("ENTITY"):
                    return (SIMANObjectIDs.EntityModules);

                case ("ENTITIES"):
                    return (SIMANObjectIDs.EntitiesList);

                case ("ACTIVITY AREA"):
                    return (SIMANObjectIDs.ActivityAreaModules);

                case ("ACTIVITYAREAS"):
                    return (SIMANObjectIDs.ActivityAreasList);

                case ("TANK"):
                    return (SIMANObjectIDs.TankModules);

                case ("TANKS"):
                    return (SIMANObjectIDs.TanksList);

                case ("SENSORS"):
                    return (SIMANObjectIDs.SensorsList);

                case ("DSTATS_PERIODIC"):
                    return (SIMANObjectIDs.DstatsPeriodicList);

                case ("FREQUENCIES_PERIODIC"):
                    return (SIMANObjectIDs.FrequenciesPeriodicList);

                // Unknown names map to Undefined, which SimanObjectIDToName turns back into an
                // empty string.
                default:
                    return (SIMANObjectIDs.Undefined);
            }
        }

        /// <summary>
        /// Maps the five statistic list names to semantic types. Unlike NameToSimanObjectID, the
        /// match is case-sensitive, so only upper-case names are recognised and "Counters" gives
        /// Undefined.
        /// </summary>
        public static SemanticType NameToSemanticType(string name)
        {
            switch (name)
            {
                case ("COUNTERS"):
                    return SemanticType.Counter;

                case ("CSTATS"):
                    return SemanticType.CStat;

                case ("DSTATS"):
                    return SemanticType.DStat;

                case ("OUTPUTS"):
                    return SemanticType.Output;

                case ("TALLIES"):
                    return SemanticType.Tally;

                default:
                    return SemanticType.Undefined;
            }
        }

        /// <summary>
        /// Gives display names for IDs. Upper-casing most of these names and passing them to
        /// NameToSimanObjectID returns the same ID; for example, "DStats_Periodic" becomes
        /// DSTATS_PERIODIC. Undefined and any ID not listed give an empty string.
        /// </summary>
        public static string SimanObjectIDToName(SIMANObjectIDs SimanID)
        {
            switch (SimanID)
            {
                case (SIMANObjectIDs.Undefined):
                    return (string.Empty);

                case (SIMANObjectIDs.BeginList):
                    return ("Begin");

                case (SIMANObjectIDs.ProjectList):
                    return ("Project");

                case (SIMANObjectIDs.DiscreteList):
                    return ("Discrete");

                case (SIMANObjectIDs.ContinuousList):
                    return ("Continuous");

                case (SIMANObjectIDs.IncludeList):
                    return ("Include");

                case (SIMANObjectIDs.AttributesList):
                    return ("Attributes");

                case (SIMANObjectIDs.FilesList):
                    return ("Files");

                case (SIMANObjectIDs.ParametersList):
                    return ("Parameters");

                case (SIMANObjectIDs.SchedulesList):
                    return ("Schedules");

                case (SIMANObjectIDs.TablesList):
                    return ("Tables");

                case (SIMANObjectIDs.StaticsList):
                    return ("Statics");

                case (SIMANObjectIDs.StoragesList):
                    return ("Storages");

                case (SIMANObjectIDs.VariablesList):
                    return ("Variables");

                case (SIMANObjectIDs.SeedsList):
                    return ("Seeds");

                case (SIMANObjectIDs.SynonymsList):
                    return ("Synonyms");

                case (SIMANObjectIDs.IntersectionsList):
                    return ("Intersections");

                case (SIMANObjectIDs.QueuesList):
                    return ("Queues");

                case (SIMANObjectIDs.PicturesList):
                    return ("Pictures");

                case (SIMANObjectIDs.RecipesList):
                    return ("Recipes");

                case (SIMANObjectIDs.RankingsList):
                    return ("Rankings");

                case (SIMANObjectIDs.FailuresList):
                    return ("Failures");

                case (SIMANObjectIDs.StatesetsList):
                    return ("Statesets");

                case (SIMANObjectIDs.ResourcesList):
                    return ("Resources");

                case (SIMANObjectIDs.StationsList):
                    return ("Stations");

                case (SIMANObjectIDs.DistancesList):
                    return ("Distances");

                case (SIMANObjectIDs.LinksList):
                    return ("Links");

                case (SIMANObjectIDs.NetworksList):
                    return ("Networks");

                case (SIMANObjectIDs.RedirectsList):
                    return ("Redirects");

                case (SIMANObjectIDs.TransportersList):
                    return ("Transporters");

                case (SIMANObjectIDs.SegmentsList):
                    return ("Segments");

                case (SIMANObjectIDs.ConveyorsList):
                    return ("Conveyors");

                case (SIMANObjectIDs.SequencesList):
                    return ("Sequences");

                case (SIMANObjectIDs.CstatsList):
                    return ("CStats");

                case (SIMANObjectIDs.EventsList):
                    return ("Events");

                case (SIMANObjectIDs.InitializeList):
                    return ("Initialize");

                case (SIMANObjectIDs.RulesList):
                    return ("Rules");

                case (SIMANObjectIDs.CountersList):
                    return ("Counters");

                case (SIMANObjectIDs.TalliesList):
                    return ("Tallies");

                case (SIMANObjectIDs.DstatsList):
                    return ("DStats");

                case (SIMANObjectIDs.FrequenciesList):
                    return ("Frequencies");

                case (SIMANObjectIDs.OutputsList):
                    return ("Outputs");

                case (SIMANObjectIDs.ReplicateList):
                    return ("Replicate");

                case (SIMANObjectIDs.ArrivalsList):
                    return ("Arrivals");

                case (SIMANObjectIDs.ExpressionsList):
                    return ("Expressions");

                case (SIMANObjectIDs.SetsList):
                    return ("Sets");

                case (SIMANObjectIDs.DistributionsList):
                    return ("Distributions");

                case (SIMANObjectIDs.TraceList):
                    return ("Trace");

                case (SIMANObjectIDs.BlockagesList):
                    return ("Blockages");

                case (SIMANObjectIDs.NicknamesList):
                    return ("Nicknames");

                case (SIMANObjectIDs.LevelsList):
                    return ("Levels");

                case (SIMANObjectIDs.RatesList):
                    return ("Rates");

                case (SIMANObjectIDs.ReportsList):
                    return ("Reports");

                case (SIMANObjectIDs.ReportLinesList):
                    return ("ReportLines");

                case (SIMANObjectIDs.TasksList):
                    return ("Tasks");

                case (SIMANObjectIDs.EquipmentList):
                    return ("Equipment");

                case (SIMANObjectIDs.ControlList):
                    return ("Control");

                case (SIMANObjectIDs.EntitiesList):
                    return ("Entities");

                case (SIMANObjectIDs.ActivityAreasList):
                    return ("ActivityAreas");

                case (SIMANObjectIDs.TanksList):
                    return ("Tanks");

                case (SIMANObjectIDs.SensorsList):
                    return ("Sensors");

                case (SIMANObjectIDs.DstatsPeriodicList):
                    return ("DStats_Periodic");

                case (SIMANObjectIDs.FrequenciesPeriodicList):
                    return ("Frequencies_Periodic");

                case (SIMANObjectIDs.ActivityAreaModules):
                    return ("Activity Area");

                case (SIMANObjectIDs.AdvancedSetModules):
                    return ("Advanced Set");

                case (SIMANObjectIDs.AttributeModules):
                    return ("Attribute");

                case (SIMANObjectIDs.ConveyorModules):
                    return ("Conveyor");

                case (SIMANObjectIDs.DistanceModules):
                    return ("Distance");

                case (SIMANObjectIDs.EntityModules):
                    return ("Entity");

                case (SIMANObjectIDs.ExpressionModules):
                    return ("Expression");

                case (SIMANObjectIDs.FailureModules):
                    return ("Failure");

                case (SIMANObjectIDs.FileModules):
                    return ("File");

                // This name and "Statistic" below have no matching case in NameToSimanObjectID, so
                // those two IDs do not round-trip and come back as Undefined.
                case (SIMANObjectIDs.NetworkLinkModules):
                    return ("Network Link");

                case (SIMANObjectIDs.NetworkModules):
                    return ("Network");

                case (SIMANObjectIDs.QueueModules):
                    return ("Queue");

                case (SIMANObjectIDs.RegulatorSetModules):
                    return ("Regulator Set");

                case (SIMANObjectIDs.ResourceModules):
                    return ("Resource");

                case (SIMANObjectIDs.ScheduleModules):
                    return ("Schedule");

                case (SIMANObjectIDs.SegmentModules):
                    return ("Segment");

                case (SIMANObjectIDs.SequenceModules):
                    return ("Sequence");

                case (SIMANObjectIDs.SetModules):
                    return ("Set");

                case (SIMANObjectIDs.StateSetModules):
                    return ("Stateset");

                case (SIMANObjectIDs.StationModules):
                    return ("Station");

                case (SIMANObjectIDs.StatisticModules):
                    return ("Statistic");

                case (SIMANObjectIDs.StorageModules):
                    return ("Storage");

                case (SIMANObjectIDs.TankModules):
                    return ("Tank");

                case (SIMANObjectIDs.TransporterModules):
                    return ("Transporter");

                case (SIMANObjectIDs.VariableModules):
                    return ("Variable");

                default:
                    return (string.Empty);
            }
        }

        /// <summary>
        /// Maps a per-module ID to the list ID that holds elements of that kind. A list ID, or any
        /// ID not handled here, returns Undefined. Module code uses this to file each symbol under
        /// a second quick-list key.
        /// </summary>
        public static SIMANObjectIDs ModuleToElement(SIMANObjectIDs SimanID)
        {
            switch (SimanID)
            {
                case (SIMANObjectIDs.ActivityAreaModules):
                    return (SIMANObjectIDs.ActivityAreasList);

                // Plain, advanced and regulator sets all share SetsList, so symbols from all three
                // kinds end up in one list.
                case (SIMANObjectIDs.AdvancedSetModules):
                    return (SIMANObjectIDs.SetsList);

                case (SIMANObjectIDs.AttributeModules):
                    return (SIMANObjectIDs.AttributesList);

                case (SIMANObjectIDs.ConveyorModules):
                    return (SIMANObjectIDs.ConveyorsList);

                case (SIMANObjectIDs.DistanceModules):
                    return (SIMANObjectIDs.DistancesList);

                case (SIMANObjectIDs.EntityModules):
                    return (SIMANObjectIDs.EntitiesList);

                case (SIMANObjectIDs.ExpressionModules):
                    return (SIMANObjectIDs.ExpressionsList);

                case (SIMANObjectIDs.FailureModules):
                    return (SIMANObjectIDs.FailuresList);

                case (SIMANObjectIDs.FileModules):
                    return (SIMANObjectIDs.FilesList);

                case (SIMANObjectIDs.NetworkLinkModules):
                    return (SIMANObjectIDs.LinksList);

                case (SIMANObjectIDs.NetworkModules):
                    return (SIMANObjectIDs.NetworksList);

                case (SIMANObjectIDs.QueueModules):
                    return (SIMANObjectIDs.QueuesList);

                case (SIMANObjectIDs.RegulatorSetModules):
                    return (SIMANObjectIDs.SetsList);

                case (SIMANObjectIDs.ResourceModules):
                    return (SIMANObjectIDs.ResourcesList);

                case (SIMANObjectIDs.ScheduleModules):
                    return (SIMANObjectIDs.SchedulesList);

                case (SIMANObjectIDs.SegmentModules):
                    return (SIMANObjectIDs.SegmentsList);

                case (SIMANObjectIDs.SequenceModules):
                    return (SIMANObjectIDs.SequencesList);

                case (SIMANObjectIDs.SetModules):
                    return (SIMANObjectIDs.SetsList);

                case (SIMANObjectIDs.StateSetModules):
                    return (SIMANObjectIDs.StatesetsList);

                case (SIMANObjectIDs.StationModules):
                    return (SIMANObjectIDs.StationsList);

                // Statistic modules have no element list and return Undefined explicitly, the same
                // result as the default case.
                case (SIMANObjectIDs.StatisticModules):
                    return (SIMANObjectIDs.Undefined);

                case (SIMANObjectIDs.StorageModules):
                    return (SIMANObjectIDs.StoragesList);

                case (SIMANObjectIDs.TankModules):
                    return (SIMANObjectIDs.TanksList);

                case (SIMANObjectIDs.TransporterModules):
                    return (SIMANObjectIDs.TransportersList);

                case (SIMANObjectIDs.VariableModules):
                    return (SIMANObjectIDs.VariablesList);

                default:
                    return (SIMANObjectIDs.Undefined);
            }
        }
    }
}

/*
 * Builds and serves the symbol catalog for an expression builder. Variables and functions are read
 * from embedded XML resources into two sorted lists keyed by upper-cased expression, and a tree of
 * display items with prompts is read from a third resource. Model data is then added through the
 * visualization service: module expressions, replacement values handed to the Modules helper,
 * lookup lists and hidden name lists, plus element lists built through the Elements helper. Quick,
 * lookup, hidden and element lists are dictionaries keyed by the integer value of an object ID.
 * ReloadSymbols empties the collections and reruns the load in order: static data, then modules,
 * then elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using System.IO;

using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.SimanDataProvider;

using ELDENIA.ADK.UI;


namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    public class ExpressionSymbols
    {
        #region data members
        /// <summary>
        /// Holds ArenaVariable and UserVariable symbols under the upper-cased expression, so
        /// lookups ignore case.
        /// </summary>
        SortedList<string, ExprnBldrSymbol> m_VariableByExprn;
        /// <summary>
        /// Holds ArenaFunction and UserArray symbols, keyed the same way as the variables.
        /// </summary>
        SortedList<string, ExprnBldrSymbol> m_FunctionByExprn;

        Elements m_Elements;
        Modules m_Modules;
        ExprnStats m_ExprnStats;

        ExprnReplacements m_Replacements;
        DisplayInfo m_DisplayInfo;

        //Dictionary to maintain the quick list
        Dictionary<int, List<ExprnBldrSymbol>> m_QuickLists;

        //Dictionary to maintain the lists for the hidden symbols
        Dictionary<int, List<string>> m_HiddenLists;

        //Dictionary to maintain the lists for lookups & their sub lists
        Dictionary<int, List<LookupListItem>> m_LookupLists;

        //Dictionary to maintain the element lists for different element types
        Dictionary<int, List<string>> m_ElementLists;

        //key for the display map
        int m_TreeKey;
        #endregion

        public ExpressionSymbols()
        {
            m_VariableByExprn =  new SortedList<string, ExprnBldrSymbol>();
            m_FunctionByExprn = new SortedList<string, ExprnBldrSymbol>();

            // The statistics helper is created first because Elements and Modules both take it
            // along with this catalog.
            m_ExprnStats = new ExprnStats(this);
            m_Elements = new Elements(this, m_ExprnStats);
            m_Modules = new Modules(this, m_ExprnStats);

            m_Replacements = new ExprnReplacements();
            m_DisplayInfo = new DisplayInfo();

            m_QuickLists = new Dictionary<int, List<ExprnBldrSymbol>>();
            m_HiddenLists = new Dictionary<int, List<string>>();
            m_LookupLists = new Dictionary<int, List<LookupListItem>>();
            m_ElementLists = new Dictionary<int, List<string>>();

            // Running counter that gives each display item, whether static or from a module, its
            // own key; ReloadSymbols does not reset it.
            m_TreeKey = 0;
        }

        #region properties

        /// <summary>
        /// LoadStaticData replaces this object, so a caller holding an earlier reference keeps the
        /// old tree.
        /// </summary>
        public DisplayInfo TreeInfo
        {
            get 
            { 
                return m_DisplayInfo; 
            }
        }

        public IList <ExprnBldrSymbol> Variables
        {
            get 
            {  
                // SortedList.Values is a view in key order that reflects later additions to the
                // current list; once ReloadSymbols replaces the list, an earlier view stops
                // changing.
                return m_VariableByExprn.Values;
            }
         
        }

        public IList<ExprnBldrSymbol> Functions
        {
            get
            {
                return m_FunctionByExprn.Values;
            }
        }

        #endregion

        #region addition & retrival of symbols

        /// <summary>
        /// Stores a symbol under its upper-cased expression in the variable or function list,
        /// depending on SymType; any other symbol type is not stored and gives null. For variables,
        /// a repeated key replaces the stored entry with a new symbol, but the method then returns
        /// null. For functions and arrays, the first entry is kept and null is returned. Example:
        /// adding "NQ" and then "nq" as variables leaves one entry under "NQ" that holds the second
        /// description. Exceptions, such as one raised by a null SymExprn, are reported and give
        /// null.
        /// </summary>
        public ExprnBldrSymbol AddSymbol(string SymExprn, string SymDescr, ExprnBldrSymbolType SymType,
                        ExprnBldrDataType SymDataType, string SymDataTypeName = "None", SemanticType SymSemanticType = SemanticType.Undefined, string processID = null, string category = null)
        {
            ExprnBldrSymbol ObjExprnSymbol = null;
            try
            {
                switch (SymType)
                {
                    case ExprnBldrSymbolType.ArenaVariable:
                    case ExprnBldrSymbolType.UserVariable:
                        if (!m_VariableByExprn.Keys.Contains(SymExprn.ToUpper()))
                        {
                            ObjExprnSymbol = new ExprnBldrSymbol(SymExprn, SymDescr, SymType, SymDataType, SymSemanticType, processID, category, SymDataTypeName); //Add a new entry to the Dictionary object.
                            m_VariableByExprn.Add(SymExprn.ToUpper(), ObjExprnSymbol);
                        }
                        else
                            m_VariableByExprn[SymExprn.ToUpper()] = new ExprnBldrSymbol(SymExprn, SymDescr, SymType, SymDataType, SymSemanticType, processID, category, SymDataTypeName);

                        break;

                    case ExprnBldrSymbolType.ArenaFunction:
                    case ExprnBldrSymbolType.UserArray:
                        if (!m_FunctionByExprn.Keys.Contains(SymExprn.ToUpper()))
                        {
                            ObjExprnSymbol = new ExprnBldrSymbol(SymExprn, SymDescr, SymType, SymDataType, SymSemanticType, processID, category, SymDataTypeName);
                            m_FunctionByExprn.Add(SymExprn.ToUpper(), ObjExprnSymbol);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
            }
            return ObjExprnSymbol;
        }

        public bool AddUserFavoriteExprn(string Name, string Exprn)
        {
            return true;
        }

        /// <summary>
        /// Checks the variables first, then the functions, using the same upper-cased key as
        /// AddSymbol; a null name throws NullReferenceException.
        /// </summary>
        public bool SymbolExists(string SymbolName)
        {
            //Check if the Symbol exists in the list of Symbols. 
            if (m_VariableByExprn.Keys.Contains(SymbolName.ToUpper()) == true)
                return true;
            
            //Check if the symbol is a member of Functions.
            if (m_FunctionByExprn.Keys.Contains(SymbolName.ToUpper()) == true)
                return true;
            
            return false;
        }

        /// <summary>
        /// Returns the variable stored under the upper-cased expression, or null when no key
        /// matches.
        /// </summary>
        public ExprnBldrSymbol GetVariableInfoByExprn(string SymbolExprn)
        {
            if (m_VariableByExprn.Keys.Contains(SymbolExprn.ToUpper()) == true)
                return m_VariableByExprn[SymbolExprn.ToUpper()];

            return null;
        }

        public ExprnBldrSymbol GetFunctionInfoByExprn(string SymbolExprn)
        {
            if (m_FunctionByExprn.Keys.Contains(SymbolExprn.ToUpper()) == true)
                return m_FunctionByExprn[SymbolExprn.ToUpper()];

            return null;
        }
        #endregion

        #region loading symbols

        /// <summary>
        /// Resets the display tree, then loads variables and then functions. A failed variable load
        /// stops before functions are read. The display tree is read only when both loads succeed,
        /// and its own result does not change the return value.
        /// </summary>
        public bool LoadStaticData()
        {
            m_DisplayInfo = new DisplayInfo();

            if (LoadStaticInfo("Symbols.xml", ExprnBldrSymbolType.ArenaVariable) == true)
            {
                if (LoadStaticInfo("Functions.xml", ExprnBldrSymbolType.ArenaFunction) == true)
                {
                    LoadStaticDisplayData();
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Reads the embedded resource whose manifest name is the namespace prefix plus
        /// ResourceName; for example "Functions.xml" becomes
        /// "ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib.Functions.xml". A missing resource
        /// yields a null stream, which LoadStaticSymbols turns into false.
        /// </summary>
        private bool LoadStaticInfo(string ResourceName, ExprnBldrSymbolType SymbolType)
        {
            string ManifestPath = "ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib." + ResourceName;

            try
            {
                Stream ResFileStream = this.GetType().Assembly.GetManifestResourceStream(ManifestPath);
                
                return LoadStaticSymbols(ResFileStream, "Groups", "Group", SymbolType);
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
                return false;
            }
        }


        /// <summary>
        /// Parses the stream and walks the children of the first RootNode element; each child named
        /// GroupNodeName starts a recursive load whose path is that group's name. Parse or load
        /// errors are reported and return false, but symbols added before the error stay in the
        /// lists.
        /// </summary>
        private bool LoadStaticSymbols(Stream ResFileStream, string RootNode, string GroupNodeName, ExprnBldrSymbolType SymbolType)
        {
            //Stream ResFileStream - Memory stream that contains the data read from resoives
            //string RootNode - Top level symbols node
            //string GroupNodeName - Group node name.

            if (ResFileStream == null)
                return false;

            XmlDocument XmlDoc = new XmlDocument();
            XmlNodeList XmlNodes = null;

            string GroupName = string.Empty;

            try
            {
                XmlDoc.Load(ResFileStream);
                XmlNodes = XmlDoc.GetElementsByTagName(RootNode);  

                if (XmlNodes != null || XmlNodes.Count > 0)
                {
                    //For each group node load the group names and the symbol lists.
                    foreach (XmlNode TmpNode in XmlNodes[0].ChildNodes)
                    {
                        if (TmpNode.Name == GroupNodeName)                    //Group node
                        {
                            string TGroupName = string.Empty;
                            // A group without a Name child leaves TGroupName empty, so its path
                            // starts empty.
                            GetGroupName(TmpNode, ref TGroupName);
                            GroupName = TGroupName;

                            LoadNodes(TmpNode, null, GroupName, SymbolType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Walks one group or symbol node recursively. A Group child extends Path and recurses. A
        /// Symbol child is stored through AddSymbol and then recursed into, so its Parameter
        /// children attach to the new symbol. A Parameter child is added to SymbolObj. Other child
        /// tags, such as a symbol's Expression or Description, fall through the switch because
        /// GetSymbolInfo has already read them.
        /// </summary>
        private void LoadNodes(XmlNode ParentNode, ExprnBldrSymbol SymbolObj, string Path, ExprnBldrSymbolType SymbolType)
        {
            string GroupName = string.Empty;
            string Name = string.Empty;
            string Descr = string.Empty;
            int SymDataType = 0;
            string category = string.Empty;
            SemanticType SymSemanticType = SemanticType.Undefined;
            string processID = string.Empty;
            string sDataTypeName = string.Empty;
            
            string ParName = string.Empty;
            string ParDescr = string.Empty;
            int ParDataType = 0;
            int ParExpectedSym = 0;
            bool Optional = false;
            bool Repeating = false;
            // ParamNum is local to each call, so the parameters of one symbol are numbered 0, 1, 2
            // and so on in document order.
            int ParamNum = 0;
            ExprnBldrSymbol TSym;

            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                switch (TmpNode.Name)
                {
                    case "Group":       //New Group node
                        GroupName = string.Empty;
                        GetGroupName(TmpNode, ref GroupName);
                        // The group's path extends this level's path, so sibling groups do not
                        // accumulate path segments.
                        LoadNodes(TmpNode, SymbolObj, Path + '\\' + GroupName, SymbolType);
                        break;

                    case "Symbol":      //New Symbol node
                        // These values are reset for each symbol, so a tag missing from this node
                        // does not inherit the value of a previous sibling.
                        Name = string.Empty;
                        Descr = string.Empty;
                        SymDataType = 0;
                        sDataTypeName = string.Empty;
                        SymSemanticType = SemanticType.Undefined;
                        category = string.Empty;
                        processID = string.Empty;

                        GetSymbolInfo(TmpNode, ref Name, ref Descr, ref SymDataType, ref sDataTypeName, ref SymSemanticType, ref category, ref processID);

                        if (Name != string.Empty)
                        {
                            // TSym is null when the key already existed; the quick list then
                            // ignores it, and the recursion below skips this node's parameters.
                            TSym = AddSymbol(Name, Descr, SymbolType, (ExprnBldrDataType)SymDataType, sDataTypeName, SymSemanticType, processID, category);

                            // Any symbol under a path containing "Element Names", at any depth, is
                            // also added to the ElementNames quick list.
                            if (Path.Contains("Element Names"))
                                AddToQuickList(SIMANObjectIDs.ElementNames, TSym);

                            LoadNodes(TmpNode, TSym, Path, SymbolType);
                        }
                        break;

                    case "Parameter":  //New parameter node         
                        if (SymbolObj != null)
                        {
                            ParName = string.Empty;
                            ParDescr = string.Empty;
                            ParDataType = 0;
                            Optional = false;
                            Repeating = false;
                            // When the node has no ExpectedSymbol value, -1 is passed through and
                            // cast as the expected symbol.
                            ParExpectedSym = -1;

                            GetParamInfo(TmpNode, ref ParName, ref ParDescr, ref ParDataType, ref ParExpectedSym, ref Optional, ref Repeating);

                            SymbolObj.AddParameter(ParName, ParDescr, ParamNum++, (ExprnBldrDataType)ParDataType, (SIMANObjectIDs)ParExpectedSym, Optional, Repeating);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the inner text of the first direct child named TagName, or null when no child
        /// matches.
        /// </summary>
        private string GetChildNodeByName(XmlNode ParentNode, string TagName)
        {
            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                if (TmpNode.Name == TagName)
                    return TmpNode.InnerText;
            }

            return null;
        }


        //Sets the Group Node Name
        private void GetGroupName(XmlNode ParentNode, ref string GroupName)
        {
            // Takes the text of the first Name child; the loop leaves on the child after it.
            // Without a Name child, GroupName keeps the caller's value.
            int Count = 0;

            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                if (Count == 1)
                    break;

                if (TmpNode.Name == "Name")         //Symbol name
                {
                    GroupName = TmpNode.InnerText;
                    Count++;
                }
            }

            return;
        }
        
       //Gets the symbol information.
        private void GetSymbolInfo(XmlNode ParentNode, ref string Exprn, ref string Descr, ref int SymDataType, ref string SymDataTypeName, ref SemanticType SymSemanticType, ref string category, ref string processID)
        {
            // Count tallies matching children, repeats included, and a repeated tag overwrites the
            // earlier value. Only an unrecognised child met while Count equals seven ends the scan
            // early; otherwise every child is read.
            int Count = 0;

            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                switch (TmpNode.Name)
                {
                    case "Expression":
                        Exprn = TmpNode.InnerText;
                        Count++;
                        break;
                    case "Description":
                        Descr = TmpNode.InnerText;
                        Count++;
                        break;
                    case "DataType":
                        // Empty text leaves the caller's value, which is 0 from LoadNodes.
                        // Non-numeric text throws; LoadStaticSymbols reports the exception and
                        // that resource's load ends.
                        if (TmpNode.InnerText != string.Empty) SymDataType = Convert.ToInt32(TmpNode.InnerText);
                        Count++;
                        break;
                    case "DataTypeName":
                        SymDataTypeName = TmpNode.InnerText;
                        Count++;
                        break;
                    case "SemanticType":
                        // On a failed parse, TryParse sets SymSemanticType to the enum's default
                        // value instead of keeping the caller's value.
                        Enum.TryParse<SemanticType>(TmpNode.InnerText, out SymSemanticType);
                        Count++;
                        break;
                    case "Category":
                        category = TmpNode.InnerText;
                        Count++;
                        break;
                    case "ProcessID":
                        processID = TmpNode.InnerText;
                        Count++; 
                        break;
                    default:
                        if (Count == 7)
                            return;
                        break;
                }
            }

            return;
        }


        //Gets the parameter information
        private void GetParamInfo(XmlNode ParentNode, ref string Name, ref string Description, ref int DataType, ref int ExpectedSym, ref bool Optional, ref bool Repeats)
        {
            // Uses the same scan rule as GetSymbolInfo, but with six tags.
            int Count = 0;

            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                switch (TmpNode.Name)
                {
                    case "Name":
                        Name = TmpNode.InnerText;
                        Count++;
                        break;
                    case "Description":
                        Description = TmpNode.InnerText;
                        Count++;
                        break;
                    case "DataType":
                        if (TmpNode.InnerText != string.Empty) DataType = Convert.ToInt32(TmpNode.InnerText);
                        Count++;
                        break;
                    case "ExpectedSymbol":
                        if (TmpNode.InnerText != string.Empty) ExpectedSym = Convert.ToInt32(TmpNode.InnerText);
                        Count++;
                        break;
                    case "Optional":
                        // Only the exact text "1" counts as true; "true" or " 1" gives false.
                        Optional = (TmpNode.InnerText == "1");
                        Count++;
                        break;
                    case "Repeats":
                        Repeats = (TmpNode.InnerText == "1");
                        Count++;
                        break;
                    default:
                        if (Count == 6)
                            return;
                        break;
                }
            }
        }


        /// <summary>
        /// Reads the embedded ExprnTree.xml resource into the current m_DisplayInfo. LoadStaticData
        /// replaces that object before calling this; called on its own, this writes into whatever
        /// object is there.
        /// </summary>
        public bool LoadStaticDisplayData()
        {
            string ManifestPath = "ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib.ExprnTree.xml";

            try
            {
                Stream ResFileStream = this.GetType().Assembly.GetManifestResourceStream(ManifestPath);
              
                return LoadStaticDisplaySymbols(ResFileStream, "Groups", "Group");
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
                return false;
            }
        }


        /// <summary>
        /// Has the same structure as LoadStaticSymbols, but each top-level group feeds
        /// LoadDisplayNodes with no parent display item.
        /// </summary>
        private bool LoadStaticDisplaySymbols(Stream ResFileStream, string RootNode, string GroupNodeName)
        {
            //Stream ResFileStream - Memory stream that contains the data read from resoives
            //string RootNode - Top level symbols node
            //string GroupNodeName - Group node name.

            if (ResFileStream == null)
                return false;

            XmlDocument XmlDoc = new XmlDocument();
            XmlNodeList XmlNodes = null;

            string GroupName = string.Empty;

            try
            {
                XmlDoc.Load(ResFileStream);
                XmlNodes = XmlDoc.GetElementsByTagName(RootNode);

                if (XmlNodes != null || XmlNodes.Count > 0)
                {
                    //For each group node load the group names and the symbol lists.
                    foreach (XmlNode TmpNode in XmlNodes[0].ChildNodes)
                    {
                        if (TmpNode.Name == GroupNodeName)                    //Group node
                        {
                            string TGroupName = string.Empty;

                            GetGroupName(TmpNode, ref TGroupName);
                            GroupName = TGroupName;

                            LoadDisplayNodes(TmpNode, GroupName, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
                return false;
            }

            return true;
        }


        /// <summary>
        /// A Group builds its child path in a separate variable, so sibling groups do not
        /// accumulate path segments.
        /// </summary>
        private void LoadDisplayNodes(XmlNode ParentNode, string Path, DisplayItemInfo DisplayItem)
        {           
            // A symbol becomes a display item under the current Path, and its Parameter children
            // become prompts on that item; a group only extends the path. Example: a symbol in
            // group "Math" inside top-level group "Functions" gets Path "Functions\Math".
            string Name = string.Empty;
            string Expr = string.Empty;
            string Descr = string.Empty;

            string PromptName = string.Empty;
            string PromptDefault = string.Empty;
            string PromptDescr = string.Empty;
            string PromptLoadList = string.Empty;
            string PromptListStr = string.Empty;
            string GroupPath = string.Empty;
            DisplayItemInfo ObjDispItem;
            int PromptNum;


            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                switch (TmpNode.Name)
                {
                    case "Group":       //New Group node
                        Name = string.Empty;
                        GetGroupName(TmpNode, ref Name);

                        GroupPath = Path + '\\' + Name;

                        LoadDisplayNodes(TmpNode, GroupPath, DisplayItem);
                        
                        break;

                    case "Symbol":      //New Symbol node
                        Name = string.Empty;
                        Expr = string.Empty;
                        Descr = string.Empty;

                        GetSymbolDisplayInfo(TmpNode, ref Name, ref Expr, ref Descr);

                        // The key is read before the increment, so this item takes the counter's
                        // current value and the next symbol gets the one after.
                        ObjDispItem = m_DisplayInfo.AddDisplayItem(string.Empty, Path, Name, Expr, string.Empty, Descr, m_TreeKey++);

                        LoadDisplayNodes(TmpNode, Path, ObjDispItem);
                        
                        break;

                    case "Parameter":
                        if (DisplayItem != null)
                        {
                            PromptName = string.Empty;
                            PromptDefault = string.Empty;
                            PromptDescr = string.Empty;
                            PromptLoadList = string.Empty;
                            PromptListStr = string.Empty;

                            GetParamDisplayInfo(TmpNode, ref PromptName, ref PromptDefault, ref PromptDescr, ref PromptLoadList, ref PromptListStr);

                            // An empty DropDownList gives prompt number -1, and "4" gives 4.
                            // Non-numeric text throws and ends the load through
                            // LoadStaticDisplaySymbols.
                            PromptNum = -1;
                            if (PromptListStr != string.Empty)
                                PromptNum = Convert.ToInt32(PromptListStr);

                            DisplayItem.AddPrompt(PromptNum, PromptDefault, PromptName, PromptDescr, PromptLoadList);
                        }
                        break;
                }
            }
        }


        private void GetSymbolDisplayInfo(XmlNode ParentNode, ref string Name, ref string Expression, ref string Description)
        {
            // Uses the same early-exit scan as GetSymbolInfo, with three tags.
            int Count = 0;

            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                switch (TmpNode.Name)
                {
                    case "Name":
                        Name = TmpNode.InnerText;
                        Count++;
                        break;
                    case "Expression":
                        Expression = TmpNode.InnerText;
                        Count++;
                        break;
                    case "Description":
                        Description = TmpNode.InnerText;
                        Count++;
                        break;
                    default:
                        if (Count == 3)
                            return;
                        break;
                }
            }
        }


        private void GetParamDisplayInfo(XmlNode ParentNode, ref string Name, ref string Default, ref string Description,
                                            ref string LoadDropDown, ref string DropDownList)
        {
            // Tags that are absent leave the caller's empty strings unchanged.
            int Count = 0;

            foreach (XmlNode TmpNode in ParentNode.ChildNodes)
            {
                switch (TmpNode.Name)
                {
                    case "Name":
                        Name = TmpNode.InnerText;
                        Count++;
                        break;
                    case "Default":
                        Default = TmpNode.InnerText;
                        Count++;
                        break;
                    case "Description":
                        Description = TmpNode.InnerText;
                        Count++;
                        break;
                    case "LoadDropDown":
                        LoadDropDown = TmpNode.InnerText;
                        Count++;
                        break;
                    case "DropDownList":
                        DropDownList = TmpNode.InnerText;
                        Count++;
                        break;
                    default:
                        if (Count == 5)
                            return;
                        break;
                }

                Count++;
            }
        }


        /// <summary>
        /// Runs only when a model is present: hidden lists first, then module expressions and
        /// replacements, then lookups. An exception in any step is reported, and the steps after it
        /// are skipped.
        /// </summary>
        public void GetUserDefinedModules()
        {
             try
            {
                IModel CurrentModel = ArenaServiceProvider.Instance.Model;
                if (CurrentModel != null)
                {
                    LoadHiddenLists();

                    VisualizationObject VisObj = ArenaServiceProvider.Instance.Visualization;
                    IterateUserDefinedModules(CurrentModel, VisObj);
                    GetLookupsFromArena(CurrentModel);
                }
            }
            catch (Exception ex)
            {
                CReports.ReportError(ex);
            }
        }


        /// <summary>
        /// Each entry from GetModuleDefinitionsCustomExpressions is an object array holding the
        /// definition name, its property names and its user expression data. Display items are
        /// added for every definition except two named ones. For each non-empty property name,
        /// replacements are computed from the module's expressions. They are stored as user
        /// variables when the Modules helper supplies a data type and index count for that
        /// property, and as module entries otherwise.
        /// </summary>
        private void IterateUserDefinedModules(IModel CurrentModel, VisualizationObject VisObj)          
        {
             int Indices = 0;
             int Key = 0;
             ExprnBldrDataType DataType = ExprnBldrDataType.Undefined;

             foreach (object[] ModDefInfo in (object[])VisObj.GetModuleDefinitionsCustomExpressions())
             {
                 string ModDefName = (string)ModDefInfo[0];  //Step, Decide..etc       
                 string[] ModDefPropNames = (string[])ModDefInfo[1];   //Label, Eligibility Tests...etc
                 object[] UserExpressions = (object[])ModDefInfo[2];  //Name, Description, Expresions..list               

                 if (ModDefName != "DStats_Periodic" && ModDefName != "Frequencies_Periodic")
                 {
                     GetUserDisplayInformation(ref Key, ModDefName, UserExpressions);
                 }

                 foreach (string ModDefPropName in ModDefPropNames)                      //Name, Eligibility Tests, Assign
                 {
                     if (ModDefPropName != string.Empty)
                     {
                         // Replacements management, should be before expression post load
                         m_Replacements.GetModuleReplacements(UserExpressions, ModDefName);
                         // The property is read right after GetModuleReplacements, so it holds the
                         // values for this module.
                         object[] Replacements = m_Replacements.Replacements;

                         if (Replacements != null && Replacements.Length > 0)
                         {                               
                             // Properties with known symbol information are stored as user
                             // variables with that data type and index count. Otherwise they are
                             // stored as modules.
                             if (m_Modules.GetUserSymbolInformation(ModDefName, ModDefPropName, ref DataType, ref Indices) == true)
                             {
                                 m_Modules.StoreUserDefinedVars(ModDefName, ModDefPropName, Replacements, DataType, Indices);
                             }
                             else
                                 m_Modules.StoreUserDefinedMods(ModDefName, ModDefPropName, Replacements);
                         }
                     }
                 }
             }
        }

        /// <summary>
        /// The element helper gathers the model's elements first and then builds the element lists.
        /// </summary>
        public void GetUserDefinedElements()
        {
            m_Elements.GetAllElementsInModel();
            m_Elements.GetUserDefinedElementsLists();
        }

        /// <summary>
        /// Replaces every symbol and list collection with an empty one, then reloads. Clearing the
        /// hidden lists matters because LoadHiddenLists uses Dictionary.Add, which would throw on
        /// keys left from an earlier load. Without clearing, lookup items would be appended a
        /// second time. User modules and elements are loaded only when the static resources load.
        /// m_TreeKey, the helpers and m_Replacements keep their state.
        /// </summary>
        public bool ReloadSymbols()
        {   
            //Discard the Variables & function lists
            m_VariableByExprn = new SortedList<string, ExprnBldrSymbol>();
            m_FunctionByExprn = new SortedList<string, ExprnBldrSymbol>();

            //Discard the Quick list
            m_QuickLists = new Dictionary<int, List<ExprnBldrSymbol>>();

            //Discard the lookup list
            m_LookupLists = new Dictionary<int, List<LookupListItem>>();

            //Discard the hidden lists
            m_HiddenLists = new Dictionary<int, List<string>>();

            //discard the element lists
            m_ElementLists = new Dictionary<int, List<string>>();

            if (LoadStaticData() == true)
            {
                GetUserDefinedModules();

                GetUserDefinedElements();

                return true;
            }

            return false;
        }

        /// <summary>
        /// UserExpressions[0] holds the prompts and UserExpressions[1] holds the expressions. Each
        /// expression is an object array whose three strings go into the path, name and expression
        /// positions used by the static load, with the name also used as the description. Each item
        /// takes the current m_TreeKey and gets every prompt of the module before the counter moves
        /// on. Example: two expressions and three prompts give two items, each carrying the same
        /// three prompts.
        /// </summary>
        void GetUserDisplayInformation(ref int Key, string ModDefName, object[] UserExpressions)
        {
            if (ModDefName != string.Empty && UserExpressions != null)
            {
                object[] ModuleExpressions = (object[])UserExpressions[1];
                object[] PromptList = (object[])UserExpressions[0];

                foreach (object[] Expression in ModuleExpressions)
                {
                    m_DisplayInfo.AddDisplayItem(ModDefName, (string)Expression[0], (string)Expression[1], (string)Expression[2], string.Empty, (string)Expression[1], m_TreeKey);

                    foreach (object[] Prompt in PromptList)
                    {
                        m_DisplayInfo.AddPrompt(m_TreeKey, (int)Prompt[0], (string)Prompt[1], (string)Prompt[2], (string)Prompt[3], "1");
                    }

                    m_TreeKey++;
                }
            }
        }
        #endregion

        #region quicklist
        /// <summary>
        /// Adds a symbol to the quick list for an object ID, creating the list on first use. A null
        /// symbol or an empty expression is ignored. A symbol whose Expression matches one already
        /// listed, compared case-sensitively, is not added again, so the list keeps first-seen
        /// order.
        /// </summary>
        public void AddToQuickList(SIMANObjectIDs SIMANObjID, ExprnBldrSymbol Symbol)
        {
            if (Symbol != null && Symbol.Expression != string.Empty)
            {
                List<ExprnBldrSymbol> ExprList;

                //if dictionary doesnt have key, create new list
                if (m_QuickLists.Keys.Contains((int)SIMANObjID) == false)
                {
                    ExprList = new List<ExprnBldrSymbol>();
                    m_QuickLists.Add((int)SIMANObjID, ExprList);
                }
                else
                    ExprList = m_QuickLists[(int)SIMANObjID];


                //if the list already contains expression, return without adding        
                foreach (ExprnBldrSymbol ExprnSym in ExprList)
                {
                    if (ExprnSym.Expression == Symbol.Expression)
                        return;
                }

                ExprList.Add(Symbol);
            }
        }

        /// <summary>
        /// Returns a new list of expression strings in insertion order. Undefined or an ID with no
        /// list gives an empty list, never null.
        /// </summary>
        public List<string> GetQuickList(SIMANObjectIDs SIMANObjID)
        {
            List<ExprnBldrSymbol> StoredSymbols = null;

            //save expressions as strings
            List<string> SymbolStringList = new List<string>();

            if (SIMANObjID != SIMANObjectIDs.Undefined && m_QuickLists.Keys.Contains((int)SIMANObjID) == true)
            {
                StoredSymbols = m_QuickLists[(int)SIMANObjID];

                foreach (ExprnBldrSymbol Symbol in StoredSymbols)
                {
                    SymbolStringList.Add(Symbol.Expression);
                }

            }
            return SymbolStringList;
        }
        #endregion

        #region get lookups

        /// <summary>
        /// Groups the service's lookup entries by list number; each entry is an object array of
        /// list number, sub-list name and item text. Null entries are skipped, and items keep their
        /// order within each list.
        /// </summary>
        private void GetLookupsFromArena(IModel ModelObj)
        {
            LookupListItem LookupItem;
            List<LookupListItem> List;

            VisualizationObject VisObj = ArenaServiceProvider.Instance.Visualization;
            foreach (object[] LookupInfo in (object[])VisObj.GetModuleLookups())
            {
                if (LookupInfo != null)
                {
                    LookupItem = new LookupListItem();
                    LookupItem.ListNumber = (int)LookupInfo[0];
                    LookupItem.SubListName = (string)LookupInfo[1];
                    LookupItem.ListItem = (string)LookupInfo[2];

                    if (m_LookupLists.ContainsKey(LookupItem.ListNumber) == false)
                    {
                        List = new List<LookupListItem>();
                        m_LookupLists.Add(LookupItem.ListNumber, List);
                    }
                    else
                        List = m_LookupLists[LookupItem.ListNumber];

                    List.Add(LookupItem);
                }
            }
        }

        /// <summary>
        /// Returns the items of one list whose sub-list name matches exactly. An unknown list
        /// number throws KeyNotFoundException, which is swallowed, so the result is empty. Example:
        /// entries (3, "A", "x") and (3, "B", "y") give ["x"] for GetLookupItems(3, "A").
        /// </summary>
        public List<string> GetLookupItems(int ListNumber, string SubListName)
        {
            List<string> Lookups = new List<string>();

            try
            {
                List<LookupListItem> List = m_LookupLists[ListNumber];

                foreach (LookupListItem Item in List)
                {
                    if (Item.SubListName == SubListName)
                        Lookups.Add(Item.ListItem);
                }
            }
            catch (Exception)
            { }

            return Lookups;
        }
        #endregion

        #region hidden lists
        /// <summary>
        /// Asks the service for the names in each object space from 56 through 135 and stores the
        /// first column of each row under that number; a space with no rows gets no entry.
        /// Dictionary.Add requires that these keys are absent, which the constructor and
        /// ReloadSymbols both ensure.
        /// </summary>
        void LoadHiddenLists()
        {
            List<string[]> IdRows;
            for (int i = 56; i < 136; i++)
            {
                IdRows = ArenaServiceProvider.Instance.GetSimanObjectsID((SimanObjectSpace)i);
                if (IdRows != null && IdRows.Count > 0)
                {
                    List<string> Names = new List<string>();
                    for (int j = 0; j < IdRows.Count; j++)
                        Names.Add(IdRows[j][0]);

                    m_HiddenLists.Add(i, Names);
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, so a caller's changes alter the catalog; returns null
        /// when the ID has no names.
        /// </summary>
        public List<string> GetHiddenList(int SIMANObjID)
        {
            if (m_HiddenLists.Keys.Contains(SIMANObjID) == true)
                return m_HiddenLists[SIMANObjID];
            else
                return null;
        }

        #endregion

        #region element lists
        /// <summary>
        /// Appends a name to the element list for an ID, creating the list on first use; duplicate
        /// names are kept.
        /// </summary>
        public void AddElementList(SIMANObjectIDs SIMANObjID, string ElementName)
        {
            List<string> ElementList = null;

            if (m_ElementLists.Keys.Contains((int)SIMANObjID) == false)
            {
                ElementList = new List<string>();
                ElementList.Add(ElementName);
                m_ElementLists.Add((int)SIMANObjID, ElementList);
            }
            else
            {
                ElementList = m_ElementLists[(int)SIMANObjID];
                ElementList.Add(ElementName);
            }
        }

        /// <summary>
        /// Returns a copy of the stored list, so a caller cannot change the catalog through it.
        /// Undefined or an unknown ID gives an empty list.
        /// </summary>
        public List<string> GetElementList(SIMANObjectIDs SIMANObjID)
        {
            List<string> StoredList = null;
            List<string> ElementList = new List<string>();

            if (SIMANObjID != SIMANObjectIDs.Undefined && m_ElementLists.Keys.Contains((int)SIMANObjID) == true)
            {
                StoredList = m_ElementLists[(int)SIMANObjID];

                foreach (string Element in StoredList)
                    ElementList.Add(Element);
            }

            return ElementList;
        }
        #endregion
    }
}

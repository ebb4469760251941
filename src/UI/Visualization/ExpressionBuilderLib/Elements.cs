/*
 * Fills the ExpressionSymbols table and ExprnStats tally given to the constructor with the objects
 * of the current simulation model, so expression symbols can be offered for them.
 * GetAllElementsInModel reads one entry list from the visualization service and turns each entry
 * into a variable or an array symbol with index parameters. GetUserDefinedElements walks a fixed
 * series of object spaces, queries the service provider for each one, adds a symbol per row and
 * records the row under the category named after the backslash in its path.
 * GetUserDefinedElementsLists walks the same spaces in the same order but only registers plain
 * names through AddElementList. Nothing in this class makes one public pass depend on another;
 * each only appends to the two objects held in the fields.
 */
using ELDENIA.Arena.SimanDataProvider;
using ELDENIA.Arena.UI.Services.Visualization;
using System;
using System.Collections.Generic;


namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// Arena Expression Semantic Model Elements
    /// Gets all Simulation model Elements and adds to the given ExpressionSymbols
    /// </summary>
    public class Elements
    {
        /// <summary>
        /// Column of the object's ID in every list that the provider returns.
        /// </summary>
        private const int SIMANID = 0;
        /// <summary>
        /// Symbol table shared with the caller; every pass adds symbols, quick-list entries or
        /// element-list names to it and never removes any.
        /// </summary>
        ExpressionSymbols m_ExprnSymbols;
        /// <summary>
        /// Receives one AddStats call per element found, as a category and a name.
        /// </summary>
        ExprnStats m_ExprnStats;
        /// <summary>
        /// Read once in the constructor; GetAllElementsInModel does nothing when it is null, while
        /// the other passes query the service provider directly and never use it.
        /// </summary>
        VisualizationObject m_VisObj;

        /// <summary>
        /// Elements
        /// </summary>
        /// <param name="ExprnSymbols"></param>
        /// <param name="ExpStats"></param>
        public Elements(ExpressionSymbols ExprnSymbols, ExprnStats ExpStats)
        {
            m_ExprnSymbols = ExprnSymbols;
            m_ExprnStats = ExpStats;
            // The service reference is taken here, so if the provider's Visualization property
            // later returns another object, this instance keeps using the one read now.
            m_VisObj = ArenaServiceProvider.Instance.Visualization;
        }

        /// <summary>
        /// GetAllElementsInModel
        /// </summary>
        public void GetAllElementsInModel()
        {
            string sElementType = string.Empty;
            ExprnBldrSymbolType eElementType = ExprnBldrSymbolType.Undefined;
            ExprnBldrSymbol elmnt = null;

            // With no visualization service, no symbols, stats or quick-list entries are added.
            if(m_VisObj != null)
            {
                // Each entry is an object array read by index: 0 a type name that becomes a
                // semantic type, a stats category and a quick-list ID, 1 the symbol name, 2 an
                // ExprnBldrDataType value and 3 a dimension count.
                object[] entries = (object[])m_VisObj.GetElements();
                foreach (object[] entry in entries)
                {
                    // Only a count of exactly 0 gives a Variable; any other value, such as 1 or 2,
                    // gives an Array.
                    if ((int)entry[3] == 0) { eElementType = ExprnBldrSymbolType.UserVariable; sElementType = "Variable"; }
                    else { eElementType = ExprnBldrSymbolType.UserArray; sElementType = "Array"; }
                    // Unlike the per-space passes, the data type comes straight from the entry
                    // instead of being parsed from XML, and the semantic type is derived from the
                    // type name.
                    elmnt = m_ExprnSymbols.AddSymbol((string)entry[1], sElementType, eElementType, (ExprnBldrDataType)entry[2], "None", Utility.NameToSemanticType((string)entry[0]), null, null);
                    if (elmnt != null)
                    {
                        // Index parameters take positions 0 and 1: a count of 1 adds one Real
                        // index, a count of 2 adds both, so a two-dimensional array reference
                        // takes two indices.
                        if ((int)entry[3] > 0) { elmnt.AddParameter("1-D Array Index", string.Empty, 0, ExprnBldrDataType.Real, SIMANObjectIDs.Undefined, false, false); }
                        if ((int)entry[3] == 2) { elmnt.AddParameter("2-D Array Index", string.Empty, 1, ExprnBldrDataType.Real, SIMANObjectIDs.Undefined, false, false); }
                        // Stats and the quick-list entry are recorded only when AddSymbol returned
                        // a symbol.
                        m_ExprnStats.AddStats((string)entry[0], (string)entry[1]);
                        m_ExprnSymbols.AddToQuickList(Utility.NameToSimanObjectID((string)entry[0]), elmnt);
                    }
                }
            }
        }

        /// <summary>
        /// GetUserDefinedElements
        /// </summary>
        public void GetUserDefinedElements()
        {
            // Only Variables, Expressions and Attributes request both a data type and array
            // indices; Distributions and Levels, in the next two calls, read indices but keep the
            // Real data type.
            GetUserDefinedElementWithDataTypeAndIndices("Elements Variables\\Variables", SimanObjectSpace.VariableNames);
            GetUserDefinedElementWithDataTypeAndIndices("Elements Variables\\Expressions", SimanObjectSpace.ModelLogicalEditor);
            GetUserDefinedElementWithDataTypeAndIndices("Elements Variables\\Attributes", SimanObjectSpace.AttributeNames);
            GetUserDefinedElementWithDataType("Elements Variables\\Distributions", SimanObjectSpace.ModelLogicalDistribution);
            GetUserDefinedElementWithDataType("Elements Variables\\Levels", SimanObjectSpace.LevelManager);
            GetUserDefinedElementByID("Elements Variables\\Activity Areas", SimanObjectSpace.ActivityArea);
            GetUserDefinedElementByID("Elements Variables\\Arrivals", SimanObjectSpace.Arrivals);
            GetUserDefinedElementByID("Elements Variables\\Begin", SimanObjectSpace.Simulate);
            GetUserDefinedElementByID("Elements Variables\\Blockages", SimanObjectSpace.Blockage);
            GetUserDefinedElementByID("Elements Variables\\Continuous", SimanObjectSpace.Continuous);
            GetUserDefinedElementByID("Elements Variables\\Conveyors", SimanObjectSpace.Conveyors);
            GetUserDefinedElementByID("Elements Variables\\Counters", SimanObjectSpace.Counters);
            // C-Stats, D-Stats and Frequencies are read through their Name column rather than by
            // ID, while their periodic counterparts below use IDs.
            GetUserDefinedElementByName("Elements Variables\\C-Stats", SimanObjectSpace.ModelLogicalCStat);
            GetUserDefinedElementByID("Elements Variables\\Discrete", SimanObjectSpace.DataArray);
            GetUserDefinedElementByID("Elements Variables\\Distances", SimanObjectSpace.DistanceUnit);
            GetUserDefinedElementByName("Elements Variables\\D-Stats", SimanObjectSpace.ModelLogicalDStat);
            GetUserDefinedElementByID("Elements Variables\\D-Stats Periodic", SimanObjectSpace.ModelLogicalDStatPeriodic);
            GetUserDefinedElementByID("Elements Variables\\Entities", SimanObjectSpace.EntityTypes);
            GetUserDefinedElementByID("Elements Variables\\Events", SimanObjectSpace.EventNames);
            GetUserDefinedElementByID("Elements Variables\\Failures", SimanObjectSpace.Failure);
            GetUserDefinedElementByID("Elements Variables\\Files", SimanObjectSpace.Files);
            GetUserDefinedElementByName("Elements Variables\\Frequencies", SimanObjectSpace.ModelLogicalFrequency);
            GetUserDefinedElementByID("Elements Variables\\Frequencies Periodic", SimanObjectSpace.ModelLogicalFrequencyPeriodic);
            GetUserDefinedElementByID("Elements Variables\\Include", SimanObjectSpace.Include);
            GetUserDefinedElementByID("Elements Variables\\Initialize", SimanObjectSpace.DeleteResponses);
            GetUserDefinedElementByID("Elements Variables\\Intersections", SimanObjectSpace.Node);
            GetUserDefinedElementByID("Elements Variables\\Links", SimanObjectSpace.LinkName);
            GetUserDefinedElementByID("Elements Variables\\Networks", SimanObjectSpace.Network);
            GetUserDefinedElementByID("Elements Variables\\Nicknames", SimanObjectSpace.DefinedNicknames);
            GetUserDefinedElementByID("Elements Variables\\Outputs", SimanObjectSpace.ModelLogicalOutput);
            GetUserDefinedElementByID("Elements Variables\\Parameters", SimanObjectSpace.ParameterNames);
            GetUserDefinedElementByID("Elements Variables\\Pictures", SimanObjectSpace.Pictures);
            GetUserDefinedElementByID("Elements Variables\\Project", SimanObjectSpace.ModelLogicalType);
            GetUserDefinedElementByID("Elements Variables\\Queues", SimanObjectSpace.QueueNames);
            GetUserDefinedElementByID("Elements Variables\\Rankings", SimanObjectSpace.ModelLogicalRanking);
            GetUserDefinedElementByID("Elements Variables\\Rates", SimanObjectSpace.ModelLogicalRate);
            GetUserDefinedElementByID("Elements Variables\\Recipes", SimanObjectSpace.Recipe);
            GetUserDefinedElementByID("Elements Variables\\Redirects", SimanObjectSpace.Redirect);
            GetUserDefinedElementByID("Elements Variables\\Replicate", SimanObjectSpace.Replicate);
            GetUserDefinedElementByID("Elements Variables\\Report Lines", SimanObjectSpace.ModelLogicalUtilReport);
            GetUserDefinedElementByID("Elements Variables\\Reports", SimanObjectSpace.ModelLogicalUtilRepeat);
            GetUserDefinedElementByID("Elements Variables\\Resources", SimanObjectSpace.Resource);
            GetUserDefinedElementByID("Elements Variables\\Rules", SimanObjectSpace.Rules);
            GetUserDefinedElementByID("Elements Variables\\Schedules", SimanObjectSpace.Schedule);
            GetUserDefinedElementByID("Elements Variables\\Seeds", SimanObjectSpace.RandomStreamSeed);
            GetUserDefinedElementByID("Elements Variables\\Segments", SimanObjectSpace.Segment);
            GetUserDefinedElementByID("Elements Variables\\Sequences", SimanObjectSpace.Sequence);
            GetUserDefinedElementByID("Elements Variables\\Sets", SimanObjectSpace.Set);
            GetUserDefinedElementByID("Elements Variables\\Statesets", SimanObjectSpace.Stateset);
            GetUserDefinedElementByID("Elements Variables\\Statistics", SimanObjectSpace.DataStatistics);
            GetUserDefinedElementByID("Elements Variables\\Stations", SimanObjectSpace.StationNames);
            GetUserDefinedElementByID("Elements Variables\\Storages", SimanObjectSpace.Storages);
            GetUserDefinedElementByID("Elements Variables\\Tables", SimanObjectSpace.Dataset);
            GetUserDefinedElementByID("Elements Variables\\Tallies", SimanObjectSpace.Tally);
            GetUserDefinedElementByID("Elements Variables\\Tasks", SimanObjectSpace.ModelLogicalTasks);
            GetUserDefinedElementByID("Elements Variables\\Trace", SimanObjectSpace.Trace);
            GetUserDefinedElementByID("Elements Variables\\Transporters", SimanObjectSpace.Transporters);
            GetUserDefinedElementByID("Elements Variables\\Tanks", SimanObjectSpace.Tanks);
        }

        #region Get the Model Defined Elements

        /// <summary>
        /// Fetches only the Name column, so every row becomes a Real variable named by the XML
        /// value in column 1.
        /// </summary>
        private void GetUserDefinedElementByName(string Path, SimanObjectSpace SimanObject)
        {
            GetUserDefinedElement(Path, SimanObject, false, false, false);
        }

        /// <summary>
        /// Uses the provider's ID list, so every row becomes a Real variable named by its ID.
        /// </summary>
        private void GetUserDefinedElementByID(string Path, SimanObjectSpace SimanObject)
        {
            GetUserDefinedElement(Path, SimanObject, false, false, true);
        }

        /// <summary>
        /// The flags request the index columns but no data type, so rows can become one- or
        /// two-dimensional arrays while the data type stays Real.
        /// </summary>
        private void GetUserDefinedElementWithDataType(string Path, SimanObjectSpace SimanObject)
        {
            GetUserDefinedElement(Path, SimanObject, false, true, true);
        }

        /// <summary>
        /// Requests the Data Type column and both index columns; names always come from the ID
        /// column.
        /// </summary>
        private void GetUserDefinedElementWithDataTypeAndIndices(string Path, SimanObjectSpace SimanObject)
        {
            GetUserDefinedElement(Path, SimanObject, true, true, true);
        }

        /// <summary>
        /// The wrappers pass (GetDataType, GetIndices, UseID) as (false,false,false),
        /// (false,false,true), (false,true,true) or (true,true,true). Each non-null row adds at
        /// most one symbol and quick-list entry, plus one stats entry.
        /// </summary>
        private void GetUserDefinedElement(string Path, SimanObjectSpace SimanObject, bool GetDataType, bool GetIndices, bool UseID)
        {
            string sName = string.Empty;
            int nIndices = 0;
            int nDataType = 0;
            int n1DIndex = 0;
            int n2DIndex = 0;
            ExprnBldrSymbolType eSymType = ExprnBldrSymbolType.Undefined;
            ExprnBldrDataType eDataType = ExprnBldrDataType.Undefined;
            ExprnBldrSymbol elmnt = null;
            List<string[]> rows = null;

            if (GetDataType == true && GetIndices != false)
            {
                // Requested columns follow the ID in column 0, so the offsets are 1, 2 and 3 here
                // and 1 and 2 in the next branch; they must match the order of the names in the
                // array.
                rows = ArenaServiceProvider.Instance.GetSimanObjectsList(SimanObject, new string[] { "Data Type", "1-D Array Index", "2-D Array Index" });
                nDataType = 1;
                n1DIndex = 2;
                n2DIndex = 3;
            }
            else if (GetIndices)
            {
                // Without the Data Type column, eDataType is set to Real for every row below.
                rows = ArenaServiceProvider.Instance.GetSimanObjectsList(SimanObject, new string[] { "1-D Array Index", "2-D Array Index" });
                n1DIndex = 1;
                n2DIndex = 2;
            }
            else if (UseID)
            {
                // Neither this branch nor the Name branch reads index columns, so nIndices stays 0
                // and every row becomes a variable.
                rows = ArenaServiceProvider.Instance.GetSimanObjectsID(SimanObject);
            }
            else
            {
                // The Name value lands in column 1 of this result, which is why the variable case
                // reads row[1] when UseID is false.
                rows = ArenaServiceProvider.Instance.GetSimanObjectsList(SimanObject, new string[] { "Name" });
            }
            
            // A null list from either provider call means the space is skipped, as in
            // GetUserDefinedElementList.
            if (rows == null) { return; }
            // eDataType and nIndices are declared outside the loop, so a row whose data type or
            // index cells are null keeps the values left by the previous row.
            foreach (string[] row in rows)
            {
                if(row != null)
                {
                    if (GetDataType == true)
                    {
                        // IndexOf returns the first '>', so this matches a non-empty value whose
                        // only '>' is its last character: "<DataType/>" has it at 10 with length
                        // 11 and is rewritten as a Real element, while
                        // "<DataType>Integer</DataType>" has it at 9 with length 28 and is left
                        // alone.
                        if ((row[nDataType] != null) && (row[nDataType].Length > 0) && (row[nDataType].IndexOf('>') == row[nDataType].Length - 1)) { row[nDataType] = "<DataType>Real</DataType>"; }

                        if (row[nDataType] != null) { eDataType = Utility.XMLToDataType(row[nDataType]); }
                    }
                    else { eDataType = ExprnBldrDataType.Real; }

                    if (GetIndices)
                    {
                        // XMLToIndices turns the two index cells into a dimension count; the
                        // switch treats 0 as a variable and 1 or 2 as an array, and adds no new
                        // symbol for any other count.
                        if (row[n1DIndex] != null && row[n2DIndex] != null) { nIndices = Utility.XMLToIndices(row[n1DIndex], row[n2DIndex]); }
                    }

                    switch (nIndices)
                    {
                        case 0:
                            // With UseID the ID is the name; otherwise the name is extracted from
                            // the XML in the Name column.
                            if (UseID) { sName = row[SIMANID]; } else { sName = Utility.XMLToData(row[1]); }
                            eSymType = ExprnBldrSymbolType.UserVariable;
                            elmnt = m_ExprnSymbols.AddSymbol(sName, "Variable", eSymType, eDataType, "None", SemanticType.Undefined, null, null);
                            break;
                        case 1:
                        case 2:
                            eSymType = ExprnBldrSymbolType.UserArray;
                            // Arrays are named by the ID column even when UseID is false.
                            elmnt = m_ExprnSymbols.AddSymbol(row[SIMANID], "Array", eSymType, eDataType, "None", SemanticType.Undefined, null, null);
                            break;
                    }

                    if (elmnt != null)
                    {
                        // The cast through int picks the SIMANObjectIDs member with the same
                        // numeric value as the space being walked, so the quick list is keyed by
                        // the space, not by anything in the row.
                        m_ExprnSymbols.AddToQuickList((SIMANObjectIDs)(int)SimanObject, elmnt);
                        // Index parameters take positions 0 and 1, the same as in
                        // GetAllElementsInModel.
                        if (nIndices > 0) { elmnt.AddParameter("1-D Array Index", string.Empty, 0, ExprnBldrDataType.Real, SIMANObjectIDs.Undefined, false, false); }
                        if (nIndices == 2) { elmnt.AddParameter("2-D Array Index", string.Empty, 1, ExprnBldrDataType.Real, SIMANObjectIDs.Undefined, false, false); }
                    }

                    // did we get the proper category in the Path
                    int nPos;
                    // For the path "Elements Variables\Queues" the backslash is at index 18, so
                    // the category is "Queues"; a path with no backslash or one starting with a
                    // backslash records nothing. Stats are recorded even when AddSymbol returned
                    // null.
                    nPos = Path.IndexOf('\\');
                    if (nPos > 0) { m_ExprnStats.AddStats(Path.Substring(nPos + 1), row[SIMANID]); }
                }
            }
        }

        /// <summary>
        /// GetUserDefinedElementsLists
        /// </summary>
        public void GetUserDefinedElementsLists()
        {
            // Covers the same object spaces in the same order as GetUserDefinedElements, with the
            // same three read by name, but registers only names, without data types, dimensions,
            // quick-list entries or stats.
            GetUserDefinedElementListByID(SimanObjectSpace.VariableNames);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalEditor);
            GetUserDefinedElementListByID(SimanObjectSpace.AttributeNames);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalDistribution);
            GetUserDefinedElementListByID(SimanObjectSpace.LevelManager);
            GetUserDefinedElementListByID(SimanObjectSpace.ActivityArea);
            GetUserDefinedElementListByID(SimanObjectSpace.Arrivals);
            GetUserDefinedElementListByID(SimanObjectSpace.Simulate);
            GetUserDefinedElementListByID(SimanObjectSpace.Blockage);
            GetUserDefinedElementListByID(SimanObjectSpace.Continuous);
            GetUserDefinedElementListByID(SimanObjectSpace.Conveyors);
            GetUserDefinedElementListByID(SimanObjectSpace.Counters);
            GetUserDefinedElementListByName(SimanObjectSpace.ModelLogicalCStat);
            GetUserDefinedElementListByID(SimanObjectSpace.DataArray);
            GetUserDefinedElementListByID(SimanObjectSpace.DistanceUnit);
            GetUserDefinedElementListByName(SimanObjectSpace.ModelLogicalDStat);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalDStatPeriodic);
            GetUserDefinedElementListByID(SimanObjectSpace.EntityTypes);
            GetUserDefinedElementListByID(SimanObjectSpace.EventNames);
            GetUserDefinedElementListByID(SimanObjectSpace.Failure);
            GetUserDefinedElementListByID(SimanObjectSpace.Files);
            GetUserDefinedElementListByName(SimanObjectSpace.ModelLogicalFrequency);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalFrequencyPeriodic);
            GetUserDefinedElementListByID(SimanObjectSpace.Include);
            GetUserDefinedElementListByID(SimanObjectSpace.DeleteResponses);
            GetUserDefinedElementListByID(SimanObjectSpace.Node);
            GetUserDefinedElementListByID(SimanObjectSpace.LinkName);
            GetUserDefinedElementListByID(SimanObjectSpace.Network);
            GetUserDefinedElementListByID(SimanObjectSpace.DefinedNicknames);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalOutput);
            GetUserDefinedElementListByID(SimanObjectSpace.ParameterNames);
            GetUserDefinedElementListByID(SimanObjectSpace.Pictures);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalType);
            GetUserDefinedElementListByID(SimanObjectSpace.QueueNames);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalRanking);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalRate);
            GetUserDefinedElementListByID(SimanObjectSpace.Recipe);
            GetUserDefinedElementListByID(SimanObjectSpace.Redirect);
            GetUserDefinedElementListByID(SimanObjectSpace.Replicate);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalUtilReport);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalUtilRepeat);
            GetUserDefinedElementListByID(SimanObjectSpace.Resource);
            GetUserDefinedElementListByID(SimanObjectSpace.Rules);
            GetUserDefinedElementListByID(SimanObjectSpace.Schedule);
            GetUserDefinedElementListByID(SimanObjectSpace.RandomStreamSeed);
            GetUserDefinedElementListByID(SimanObjectSpace.Segment);
            GetUserDefinedElementListByID(SimanObjectSpace.Sequence);
            GetUserDefinedElementListByID(SimanObjectSpace.Set);
            GetUserDefinedElementListByID(SimanObjectSpace.Stateset);
            GetUserDefinedElementListByID(SimanObjectSpace.DataStatistics);
            GetUserDefinedElementListByID(SimanObjectSpace.StationNames);
            GetUserDefinedElementListByID(SimanObjectSpace.Storages);
            GetUserDefinedElementListByID(SimanObjectSpace.Dataset);
            GetUserDefinedElementListByID(SimanObjectSpace.Tally);
            GetUserDefinedElementListByID(SimanObjectSpace.ModelLogicalTasks);
            GetUserDefinedElementListByID(SimanObjectSpace.Trace);
            GetUserDefinedElementListByID(SimanObjectSpace.Transporters);
            GetUserDefinedElementListByID(SimanObjectSpace.Tanks);
        }

        /// <summary>
        /// Names come from the XML value in the Name column.
        /// </summary>
        private void GetUserDefinedElementListByName(SimanObjectSpace SimanObject)
        {
            GetUserDefinedElementList(SimanObject, false);
        }

        /// <summary>
        /// Each row's ID is used as the name.
        /// </summary>
        private void GetUserDefinedElementListByID(SimanObjectSpace SimanObject)
        {
            GetUserDefinedElementList(SimanObject, true);
        }
        
        /// <summary>
        /// GetUserDefinedElementList
        /// </summary>
        /// <param name="SimanObject"></param>
        /// <param name="UseID"></param>
        private void GetUserDefinedElementList(SimanObjectSpace SimanObject, bool UseID)
        {
            string sName = string.Empty;
            List<string[]> rows = null;

            // The two provider calls return different layouts: the ID list holds the name in
            // column 0, the Name query in column 1.
            if (UseID)
            {
                rows = ArenaServiceProvider.Instance.GetSimanObjectsID(SimanObject);
            }
            else
            {
                rows = ArenaServiceProvider.Instance.GetSimanObjectsList(SimanObject, new string[] { "Name" });
            }

            // A null list skips the space, and null rows inside it are skipped one by one.
            if (rows != null)
            {
                foreach (string[] row in rows)
                {
                    if (row != null)
                    {
                        if (UseID) 
                        { 
                            sName = row[SIMANID]; 
                        }
                        else 
                        { 
                            sName = Utility.XMLToData(row[1]); 
                        }

                        // Empty names are dropped; the list is keyed by the SIMANObjectIDs member
                        // with the same numeric value as the space, as in GetUserDefinedElement.
                        if (sName != string.Empty) { m_ExprnSymbols.AddElementList((SIMANObjectIDs)(int)SimanObject, sName); }
                    }
                }
            }
        }
        #endregion
    }
}

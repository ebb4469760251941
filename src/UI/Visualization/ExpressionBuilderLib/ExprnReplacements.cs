/*
 * Builds, for one module type name, a table of replacement rows describing the statistic
 * expressions that can be offered for that module. GetModuleReplacements clears the previous
 * result and chooses a fixed table by exact match on the type name. For any other name it adapts
 * rows the caller supplies, and the Replacements property exposes the result. Each row is a
 * six-slot object array holding a text template built on the %1 placeholder, a SemanticType, the
 * module type name and a display name. The result exists only after a call, since the constructor
 * leaves it null, and each call replaces it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ELDENIA.Arena.UI.Visualization.ApplicationCore;
using ELDENIA.Arena.UI.Visualization.VisFramework.SimModel;
using ELDENIA.Arena.UI.Visualization.VisFramework.SimModel.Methods;
using ELDENIA.Arena.UI.Visualization.VisFramework.Utilities;
using ELDENIA.Arena.UI.Visualization.VisFramework.Graphics;


namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// Holds no state beyond the two arrays, so one instance can serve several module types in
    /// turn, but each GetModuleReplacements call discards the table the previous call built.
    /// </summary>
    public class ExprnReplacements
    {
        /// <summary>
        /// Array of rows, each an object[6]. The fixed tables set only slots 2 to 5, so slots 0 and
        /// 1 stay null there, while rows taken from caller input keep whatever those slots already
        /// held.
        /// </summary>
        private object[] m_Repls; // (i,2) = "Replace"
        //                           (i,3) = "Semantic Type" 
        //                           (i,4) = "Module Type" 
        //                           (i,5) = "Statistic name" 

        private object[] m_UserExprns;


        /// <summary>
        /// Returns the field's own array, not a copy, so writes through it change what later
        /// readers see until the next GetModuleReplacements call.
        /// </summary>
        public object[] Replacements { get { return m_Repls; } }

        /// <summary>
        /// Exposes m_UserExprns, which the constructor and every GetModuleReplacements call set to
        /// null.
        /// </summary>
        public object[] UserExpressions { get { return m_UserExprns; } }

        public ExprnReplacements() 
        {
            m_Repls = null;
            m_UserExprns = null;
        }

        /// <summary>
        /// UserExpressions is read only in the default branch, where its element 1 must be an
        /// object[] of rows; for every named module type it is ignored and may be null.
        /// </summary>
        public void GetModuleReplacements(object[] UserExpressions, string ModDefName)
        {
            // Here we set up all possible replacements for the given module type (ModDefName)
            // Subsequent replacements will overwrite the previous
            m_UserExprns = null;
            // Clearing first means an unrecognized type with null UserExpressions leaves
            // Replacements null instead of keeping the previous module's table.
            m_Repls = null;

            // A C# string switch compares ordinally and case-sensitively, so "queue" or "Queue "
            // falls through to the default branch instead of matching "Queue".
            switch (ModDefName)
            {
                // These types, like the other single-row cases below, get only the bare %1 row
                // with SemanticType.Undefined and statistic name "None", and no statistic rows.
                case "Attribute":
                case "Record":
                case "Schedule":
                case "Set":
                case "Variable":

                    // Example: GetModuleReplacements(null, "Set") yields the single row {null,
                    // null, "%1", Undefined, "Set", "None"}.
                    m_Repls = new object[1];
                    m_Repls[0] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";
                    break;
                // Entity rows: row 0 is the bare %1 row, rows 1 to 12 are Tally cost and time
                // statistics, rows 13 and 14 are Output counts and row 15 is the DStat WIP.
                case "Entity":
                    // The size 16 must match the loop bound below and exceed the highest row index
                    // written, 15. A row index past the size throws IndexOutOfRangeException. An
                    // index inside the size but past the loop bound reaches a null row, whose cast
                    // and index throw NullReferenceException.
                    m_Repls = new object[16];
                    // Each row needs its own object[6] before its slots are written, since the new
                    // outer array holds only nulls.
                    for (int i = 0; i < 16; i++)
                        m_Repls[i] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    // Entity stats only show up for custom properties when Statistics = All                   
                    ((object[])m_Repls[1])[2] = "%1.VACost";
                    ((object[])m_Repls[1])[3] = SemanticType.Tally;
                    ((object[])m_Repls[1])[4] = ModDefName;
                    ((object[])m_Repls[1])[5] = "VA Cost";

                    ((object[])m_Repls[2])[2] = "%1.NVACost";
                    ((object[])m_Repls[2])[3] = SemanticType.Tally;
                    ((object[])m_Repls[2])[4] = ModDefName;
                    ((object[])m_Repls[2])[5] = "NVA Cost";

                    ((object[])m_Repls[3])[2] = "%1.TranCost";
                    ((object[])m_Repls[3])[3] = SemanticType.Tally;
                    ((object[])m_Repls[3])[4] = ModDefName;
                    ((object[])m_Repls[3])[5] = "Tran Cost";

                    ((object[])m_Repls[4])[2] = "%1.WaitCost";
                    ((object[])m_Repls[4])[3] = SemanticType.Tally;
                    ((object[])m_Repls[4])[4] = ModDefName;
                    ((object[])m_Repls[4])[5] = "Wait Cost";

                    ((object[])m_Repls[5])[2] = "%1.OtherCost";
                    ((object[])m_Repls[5])[3] = SemanticType.Tally;
                    ((object[])m_Repls[5])[4] = ModDefName;
                    ((object[])m_Repls[5])[5] = "Other Cost";

                    ((object[])m_Repls[6])[2] = "%1.TotalCost";
                    ((object[])m_Repls[6])[3] = SemanticType.Tally;
                    ((object[])m_Repls[6])[4] = ModDefName;
                    ((object[])m_Repls[6])[5] = "Total Cost";

                    ((object[])m_Repls[7])[2] = "%1.VATime";
                    ((object[])m_Repls[7])[3] = SemanticType.Tally;
                    ((object[])m_Repls[7])[4] = ModDefName;
                    ((object[])m_Repls[7])[5] = "VA Time";

                    ((object[])m_Repls[8])[2] = "%1.NVATime";
                    ((object[])m_Repls[8])[3] = SemanticType.Tally;
                    ((object[])m_Repls[8])[4] = ModDefName;
                    ((object[])m_Repls[8])[5] = "NVA Time";

                    ((object[])m_Repls[9])[2] = "%1.TranTime";
                    ((object[])m_Repls[9])[3] = SemanticType.Tally;
                    ((object[])m_Repls[9])[4] = ModDefName;
                    ((object[])m_Repls[9])[5] = "Tran Time";

                    ((object[])m_Repls[10])[2] = "%1.WaitTime";
                    ((object[])m_Repls[10])[3] = SemanticType.Tally;
                    ((object[])m_Repls[10])[4] = ModDefName;
                    ((object[])m_Repls[10])[5] = "Wait Time";

                    ((object[])m_Repls[11])[2] = "%1.OtherTime";
                    ((object[])m_Repls[11])[3] = SemanticType.Tally;
                    ((object[])m_Repls[11])[4] = ModDefName;
                    ((object[])m_Repls[11])[5] = "Other Time";

                    ((object[])m_Repls[12])[2] = "%1.TotalTime";
                    ((object[])m_Repls[12])[3] = SemanticType.Tally;
                    ((object[])m_Repls[12])[4] = ModDefName;
                    ((object[])m_Repls[12])[5] = "Total Time";

                    ((object[])m_Repls[13])[2] = "%1.NumberIn";
                    ((object[])m_Repls[13])[3] = SemanticType.Output;
                    ((object[])m_Repls[13])[4] = ModDefName;
                    ((object[])m_Repls[13])[5] = "Number In";

                    ((object[])m_Repls[14])[2] = "%1.NumberOut";
                    ((object[])m_Repls[14])[3] = SemanticType.Output;
                    ((object[])m_Repls[14])[4] = ModDefName;
                    ((object[])m_Repls[14])[5] = "Number Out";


                    ((object[])m_Repls[15])[2] = "%1.WIP";
                    ((object[])m_Repls[15])[3] = SemanticType.DStat;
                    ((object[])m_Repls[15])[4] = ModDefName;
                    ((object[])m_Repls[15])[5] = "WIP";

                    break;
                // Queue table of four rows: the bare %1 row, a DStat queue length and two Tally
                // statistics. Example: after GetModuleReplacements(null, "Queue"), Replacements[2]
                // is {null, null, "%1.WaitingTime", Tally, "Queue", "Waiting Time"}.
                case "Queue":
                    m_Repls = new object[4];
                    for (int i = 0; i < 4; i++)
                        m_Repls[i] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    // Queue stats only show up for custom properties when Statistics = All  
                    ((object[])m_Repls[1])[2] = "%1.NumberInQueue";
                    ((object[])m_Repls[1])[3] = SemanticType.DStat;
                    ((object[])m_Repls[1])[4] = ModDefName;
                    ((object[])m_Repls[1])[5] = "Number In Queue";

                    ((object[])m_Repls[2])[2] = "%1.WaitingTime";
                    ((object[])m_Repls[2])[3] = SemanticType.Tally;
                    ((object[])m_Repls[2])[4] = ModDefName;
                    ((object[])m_Repls[2])[5] = "Waiting Time";

                    ((object[])m_Repls[3])[2] = "%1.WaitingCost";
                    ((object[])m_Repls[3])[3] = SemanticType.Tally;
                    ((object[])m_Repls[3])[4] = ModDefName;
                    ((object[])m_Repls[3])[5] = "Waiting Cost";
                    break;

                // Resource table of nine rows: the bare %1 row, then rows 1 to 3 as DStat and rows
                // 4 to 8 as Output statistics.
                case "Resource":
                    m_Repls = new object[9];
                    for (int i = 0; i < 9; i++)
                        m_Repls[i] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    // Resource stats only show up for custom properties when Statistics = All 
                    ((object[])m_Repls[1])[2] = "%1.NumberScheduled";
                    ((object[])m_Repls[1])[3] = SemanticType.DStat;
                    ((object[])m_Repls[1])[4] = ModDefName;
                    ((object[])m_Repls[1])[5] = "Number Scheduled";

                    ((object[])m_Repls[2])[2] = "%1.NumberBusy";
                    ((object[])m_Repls[2])[3] = SemanticType.DStat;
                    ((object[])m_Repls[2])[4] = ModDefName;
                    ((object[])m_Repls[2])[5] = "Number Busy";

                    ((object[])m_Repls[3])[2] = "%1.Utilization";
                    ((object[])m_Repls[3])[3] = SemanticType.DStat;
                    ((object[])m_Repls[3])[4] = ModDefName;
                    ((object[])m_Repls[3])[5] = "Utilization";

                    ((object[])m_Repls[4])[2] = "%1.NumberSeized";
                    ((object[])m_Repls[4])[3] = SemanticType.Output;
                    ((object[])m_Repls[4])[4] = ModDefName;
                    ((object[])m_Repls[4])[5] = "Number Seized";

                    ((object[])m_Repls[5])[2] = "%1.ScheduledUtilization";
                    ((object[])m_Repls[5])[3] = SemanticType.Output;
                    ((object[])m_Repls[5])[4] = ModDefName;
                    ((object[])m_Repls[5])[5] = "Scheduled Utilization";


                    ((object[])m_Repls[6])[2] = "%1.BusyCost";
                    ((object[])m_Repls[6])[3] = SemanticType.Output;
                    ((object[])m_Repls[6])[4] = ModDefName;
                    ((object[])m_Repls[6])[5] = "Busy Cost";

                    ((object[])m_Repls[7])[2] = "%1.UsageCost";
                    ((object[])m_Repls[7])[3] = SemanticType.Output;
                    ((object[])m_Repls[7])[4] = ModDefName;
                    ((object[])m_Repls[7])[5] = "Usage Cost";

                    ((object[])m_Repls[8])[2] = "%1.IdleCost";
                    ((object[])m_Repls[8])[3] = SemanticType.Output;
                    ((object[])m_Repls[8])[4] = ModDefName;
                    ((object[])m_Repls[8])[5] = "Idle Cost";

                    break;
                // Activity Area rows 1 to 12 are all Output statistics whose templates start with
                // Accum or TotalAccum. The label contains a space, so the caller must pass exactly
                // "Activity Area".
                case "Activity Area":
                    m_Repls = new object[13];
                    for (int i = 0; i < 13; i++)
                        m_Repls[i] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    // Activity Area stats only show up for custom properties when Statistics = All 

                    ((object[])m_Repls[1])[2] = "%1.AccumVACost";
                    ((object[])m_Repls[1])[3] = SemanticType.Output;
                    ((object[])m_Repls[1])[4] = ModDefName;
                    ((object[])m_Repls[1])[5] = "Accum VA Cost";

                    ((object[])m_Repls[2])[2] = "%1.AccumNVACost";
                    ((object[])m_Repls[2])[3] = SemanticType.Output;
                    ((object[])m_Repls[2])[4] = ModDefName;
                    ((object[])m_Repls[2])[5] = "Accum NVA Cost";

                    ((object[])m_Repls[3])[2] = "%1.AccumTranCost";
                    ((object[])m_Repls[3])[3] = SemanticType.Output;
                    ((object[])m_Repls[3])[4] = ModDefName;
                    ((object[])m_Repls[3])[5] = "Accum Tran Cost";

                    ((object[])m_Repls[4])[2] = "%1.AccumWaitCost";
                    ((object[])m_Repls[4])[3] = SemanticType.Output;
                    ((object[])m_Repls[4])[4] = ModDefName;
                    ((object[])m_Repls[4])[5] = "Accum Wait Cost";

                    ((object[])m_Repls[5])[2] = "%1.AccumOtherCost";
                    ((object[])m_Repls[5])[3] = SemanticType.Output;
                    ((object[])m_Repls[5])[4] = ModDefName;
                    ((object[])m_Repls[5])[5] = "Accum Other Cost";

                    ((object[])m_Repls[6])[2] = "%1.TotalAccumCost";
                    ((object[])m_Repls[6])[3] = SemanticType.Output;
                    ((object[])m_Repls[6])[4] = ModDefName;
                    ((object[])m_Repls[6])[5] = "Total Accum Cost";

                    ((object[])m_Repls[7])[2] = "%1.AccumVATime";
                    ((object[])m_Repls[7])[3] = SemanticType.Output;
                    ((object[])m_Repls[7])[4] = ModDefName;
                    ((object[])m_Repls[7])[5] = "Accum VA Time";

                    ((object[])m_Repls[8])[2] = "%1.AccumNVATime";
                    ((object[])m_Repls[8])[3] = SemanticType.Output;
                    ((object[])m_Repls[8])[4] = ModDefName;
                    ((object[])m_Repls[8])[5] = "Accum NVA Time";

                    ((object[])m_Repls[9])[2] = "%1.AccumTranTime";
                    ((object[])m_Repls[9])[3] = SemanticType.Output;
                    ((object[])m_Repls[9])[4] = ModDefName;
                    ((object[])m_Repls[9])[5] = "Accum Tran Time";

                    ((object[])m_Repls[10])[2] = "%1.AccumWaitTime";
                    ((object[])m_Repls[10])[3] = SemanticType.Output;
                    ((object[])m_Repls[10])[4] = ModDefName;
                    ((object[])m_Repls[10])[5] = "Accum Wait Time";

                    ((object[])m_Repls[11])[2] = "%1.AccumOtherTime";
                    ((object[])m_Repls[11])[3] = SemanticType.Output;
                    ((object[])m_Repls[11])[4] = ModDefName;
                    ((object[])m_Repls[11])[5] = "Accum Other Time";

                    ((object[])m_Repls[12])[2] = "%1.TotalAccumTime";
                    ((object[])m_Repls[12])[3] = SemanticType.Output;
                    ((object[])m_Repls[12])[4] = ModDefName;
                    ((object[])m_Repls[12])[5] = "Total Accum Time";
                    break;
                // Conveyor table: three DStat rows after the bare %1 row.
                case "Conveyor":
                    m_Repls = new object[4];
                    for (int i = 0; i < 4; i++)
                        m_Repls[i] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    // Conveyor stats only show up for custom properties when Statistics = All 
                    ((object[])m_Repls[1])[2] = "%1.LengthAccumulated";
                    ((object[])m_Repls[1])[3] = SemanticType.DStat;
                    ((object[])m_Repls[1])[4] = ModDefName;
                    ((object[])m_Repls[1])[5] = "Length Accumulated";

                    ((object[])m_Repls[2])[2] = "%1.Utilization";
                    ((object[])m_Repls[2])[3] = SemanticType.DStat;
                    ((object[])m_Repls[2])[4] = ModDefName;
                    ((object[])m_Repls[2])[5] = "Utilization";

                    ((object[])m_Repls[3])[2] = "%1.Blocked";
                    ((object[])m_Repls[3])[3] = SemanticType.DStat;
                    ((object[])m_Repls[3])[4] = ModDefName;
                    ((object[])m_Repls[3])[5] = "Blocked";

                    break;
                // Network, Network Link and Sequence share one single-row table; slot 4 still
                // records whichever of the three names was passed.
                case "Network":
                case "Network Link":
                case "Sequence":
                    m_Repls = new object[1];
                    m_Repls[0] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";
  
                    break;
                // Transporter rows 1 to 3 repeat the first three Resource statistics with the same
                // templates and types, but with "Transporter" in slot 4.
                case "Transporter":
                    m_Repls = new object[4];
                    for (int i = 0; i < 4; i++)
                        m_Repls[i] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    // Transporter stats only show up for custom properties when Statistics = All 
                    ((object[])m_Repls[1])[2] = "%1.NumberScheduled";
                    ((object[])m_Repls[1])[3] = SemanticType.DStat;
                    ((object[])m_Repls[1])[4] = ModDefName;
                    ((object[])m_Repls[1])[5] = "Number Scheduled";

                    ((object[])m_Repls[2])[2] = "%1.NumberBusy";
                    ((object[])m_Repls[2])[3] = SemanticType.DStat;
                    ((object[])m_Repls[2])[4] = ModDefName;
                    ((object[])m_Repls[2])[5] = "Number Busy";

                    ((object[])m_Repls[3])[2] = "%1.Utilization";
                    ((object[])m_Repls[3])[3] = SemanticType.DStat;
                    ((object[])m_Repls[3])[4] = ModDefName;
                    ((object[])m_Repls[3])[5] = "Utilization";

                    break;
                // Regulator Set gets the same single bare %1 row as the other plain module types.
                case "Regulator Set":
                    m_Repls = new object[1];
                    m_Repls[0] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    break;
                // Tank table: row 1 is the only CStat row among the fixed tables in this method,
                // followed by two Output quantity rows.
                case "Tank":
                    m_Repls = new object[4];
                    for (int i = 0; i < 4; i++)
                        m_Repls[i] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";

                    // Tank stats only show up for custom properties when Statistics = All 
                    ((object[])m_Repls[1])[2] = "%1.Level";
                    ((object[])m_Repls[1])[3] = SemanticType.CStat;
                    ((object[])m_Repls[1])[4] = ModDefName;
                    ((object[])m_Repls[1])[5] = "Level";

                    ((object[])m_Repls[2])[2] = "%1.QuantityAdded";
                    ((object[])m_Repls[2])[3] = SemanticType.Output;
                    ((object[])m_Repls[2])[4] = ModDefName;
                    ((object[])m_Repls[2])[5] = "Quantity Added";

                    ((object[])m_Repls[3])[2] = "%1.QuantityRemoved";
                    ((object[])m_Repls[3])[3] = SemanticType.Output;
                    ((object[])m_Repls[3])[4] = ModDefName;
                    ((object[])m_Repls[3])[5] = "Quantity Removed";
                    break;

                case  "Advanced Set":       // Same as a standard SET, but without the WAIT button
                case "Expression":
                case "Storage":

                    m_Repls = new object[1];
                    m_Repls[0] = new object[6];
                    ((object[])m_Repls[0])[2] = "%1";
                    ((object[])m_Repls[0])[3] = SemanticType.Undefined;
                    ((object[])m_Repls[0])[4] = ModDefName;
                    ((object[])m_Repls[0])[5] = "None";
                    break;
                default:
                    // None of the other modules we have visibility to global rules, therefore
                    // we only want to use global rules...no %1.
 
                    if (UserExpressions == null) break; // Handle revealer case, UserExpressions will be null
                    // Takes the caller's own array at UserExpressions[1] without copying, so the
                    // row assignments in the loop below are also written into that array the
                    // caller holds. A UserExpressions with fewer than two elements throws
                    // IndexOutOfRangeException, and a null element 1 throws NullReferenceException
                    // at m_Repls.Length.
                    m_Repls = (object[])UserExpressions[1];
                    // An empty element 1 array leaves Replacements as an empty table, not null.
                    for (int i = 0; i < m_Repls.Length; i++)
                    {
                        object[] repl = (object[])m_Repls[i];
                        // Array.Resize pads a shorter row with nulls, truncates a longer one to
                        // six slots and creates a six-slot array for a null row. Slot 2 is never
                        // overwritten, so the caller's text stays the template. For example, {a,
                        // b, c} becomes {a, b, c, Undefined, ModDefName, "None"}.
                        Array.Resize(ref repl, 6);
                        repl[3] = SemanticType.Undefined;
                        repl[4] = ModDefName;
                        repl[5] = "None";
                        // Storing repl back is needed because Resize can hand back a new array,
                        // and without this m_Repls would keep the old, unextended row.
                        m_Repls[i] = repl;
                    }
                    break;
             }  // End switch(ModDefName)

        }


    }
}

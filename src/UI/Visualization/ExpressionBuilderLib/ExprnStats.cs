/*
 * Registers the statistic symbols of one named simulation object with a shared ExpressionSymbols
 * instance. AddStats upper-cases the module type name and picks a fixed list of statistics for the
 * recognized types. It then calls AddSymbol once per statistic with the text Name + "." + suffix,
 * a display name and a SemanticType. Both plural keys such as "QUEUES" and singular keys such as
 * "RESOURCE" are recognized, and several modules have their statistics split between the two. For
 * conveyors, entities, queues, resources, transporters and activity areas, the combined suffixes,
 * display names and types match the rows ExprnReplacements builds, with Name in place of %1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.Arena.UI.Visualization.ApplicationCore;
using ELDENIA.Arena.UI.Visualization.VisFramework.SimModel;
using ELDENIA.Arena.UI.Visualization.VisFramework.SimModel.Methods;
using ELDENIA.Arena.UI.Visualization.VisFramework.Utilities;
using ELDENIA.Arena.UI.Visualization.VisFramework.Graphics;


namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// Holds no state besides the symbol table it writes to, so every AddStats call only adds to
    /// that table and nothing here reads or removes symbols.
    /// </summary>
    public class ExprnStats
    {
        /// <summary>
        /// Not checked for null; AddStats dereferences it only inside a matching case, so a null
        /// table fails only for recognized module types.
        /// </summary>
        ExpressionSymbols m_ExprnSymbols;

        /// <summary>
        /// Keeps a reference to the caller's ExpressionSymbols, so symbols added later appear in
        /// the very object the caller holds.
        /// </summary>
        public ExprnStats(ExpressionSymbols ExprnSymbols)
        {
            m_ExprnSymbols = ExprnSymbols;
        }

        /// <summary>
        /// ModDefName must not be null because ToUpper is called on it. The upper-cased text only
        /// selects the case, while each symbol records the original casing as its module type.
        /// Example: AddStats("Queues", "Q1") adds Q1.NumberInQueue as DStat and Q1.WaitingTime and
        /// Q1.WaitingCost as Tally, each with owner "Q1" and module type "Queues".
        /// </summary>
        public void AddStats(string ModDefName, string Name)
        {
            // Add the user-defined expression symbols

            switch (ModDefName.ToUpper())
            {
                // Statistic listings from VisBuilder.dll clsSimModel.AddStats()
                case "CONVEYORS":
                    // clsConveyor.AddStatistics()
                    m_ExprnSymbols.AddSymbol(Name + ".LengthAccumulated", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Length Accumulated", SemanticType.DStat, Name, ModDefName);
                    // Together with Blocked from the singular CONVEYOR key, these give the three
                    // DStat statistics of the Conveyor replacement table.
                    m_ExprnSymbols.AddSymbol(Name + ".Utilization", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Utilization", SemanticType.DStat, Name, ModDefName);
                    break;
                // The plural key adds the twelve Tally cost and time statistics; NumberIn,
                // NumberOut and WIP come only from the singular ENTITY key.
                case "ENTITIES":
                    // clsEntity.AddStatistics()

                    m_ExprnSymbols.AddSymbol(Name + ".VACost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "VA Cost", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".NVACost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "NVA Cost", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".TranCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Tran Cost", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".WaitCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Wait Cost", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".OtherCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Other Cost", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".TotalCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Total Cost", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".VATime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "VA Time", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".NVATime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "NVA Time", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".TranTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Tran Time", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".WaitTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Wait Time", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".OtherTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Other Time", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".TotalTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Total Time", SemanticType.Tally, Name, ModDefName);
                    break;
                // Only a plural key exists for queues, so a module type of "Queue" matches no case
                // here and adds nothing.
                case "QUEUES":
                    m_ExprnSymbols.AddSymbol(Name + ".NumberInQueue", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number In Queue", SemanticType.DStat, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".WaitingTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Waiting Time", SemanticType.Tally, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".WaitingCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Waiting Cost", SemanticType.Tally, Name, ModDefName);
                    break;
                // The plural key adds only the scheduled and busy counts; Utilization,
                // NumberSeized and the three cost outputs come from the singular RESOURCE key.
                case "RESOURCES":
                    // clsResource.AddStatistics()
                    m_ExprnSymbols.AddSymbol(Name + ".NumberScheduled", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number Scheduled", SemanticType.DStat, Name, ModDefName);
                    m_ExprnSymbols.AddSymbol(Name + ".NumberBusy", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number Busy", SemanticType.DStat, Name, ModDefName);
                    break;
                // Unlike resources, transporters get Utilization from the plural key, and there is
                // no singular TRANSPORTER case.
                case "TRANSPORTERS":
                    m_ExprnSymbols.AddSymbol(Name + ".NumberScheduled", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number Scheduled", SemanticType.DStat, Name, ModDefName);
                    m_ExprnSymbols.AddSymbol(Name + ".NumberBusy", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number Busy", SemanticType.DStat, Name, ModDefName);
                    m_ExprnSymbols.AddSymbol(Name + ".Utilization", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Utilization", SemanticType.DStat, Name, ModDefName);
                    break;
                // The key keeps its space, so "Activity Area" in any casing matches but
                // "ActivityArea" does not; all twelve accumulated statistics are Output.
                case "ACTIVITY AREA":
                    // clsActivAreaModule.PopulateStatistics()
                    // Accumulated
                    m_ExprnSymbols.AddSymbol(Name + ".AccumVATime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum VA Time", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumNVATime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum NVA Time", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumWaitTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum Wait Time", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumTranTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum Tran Time", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumOtherTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum Other Time", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".TotalAccumTime", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Total Accum Time", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumVACost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum VA Cost", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumNVACost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum NVA Cost", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumWaitCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum Wait Cost", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumTranCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum Tran Cost", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".AccumOtherCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Accum Other Cost", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".TotalAccumCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Total Accum Cost", SemanticType.Output, Name, ModDefName);
                    break;
                case "CONVEYOR":
                    // clsConveyorSegmnt.AddStatistics()
                    m_ExprnSymbols.AddSymbol(Name + ".Blocked", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Blocked", SemanticType.DStat, Name, ModDefName);
                    break;
                // Adds only the count and WIP statistics, so passing "Entity" registers three
                // symbols rather than fifteen.
                case "ENTITY":
                    // clsEntityModContainer.AddStatistics()
                    m_ExprnSymbols.AddSymbol(Name + ".NumberIn", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number In", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".NumberOut", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number Out", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".WIP", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "WIP", SemanticType.DStat, Name, ModDefName);
                    break;
                // Utilization is DStat while the other five are Output, matching rows 3 to 8 of
                // the Resource replacement table.
                case "RESOURCE":
                    // clsResourceBase.AddStatistics()
                    m_ExprnSymbols.AddSymbol(Name + ".Utilization", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Utilization", SemanticType.DStat, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".NumberSeized", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Number Seized", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".ScheduledUtilization", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Scheduled Utilization", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".BusyCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Busy Cost", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".UsageCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Usage Cost", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".IdleCost", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Idle Cost", SemanticType.Output, Name, ModDefName);
                    break;
                // Stations get a single DStat symbol, NumEntTrans.
                case "STATION":
                    // clsStation.AddStatistics()
                    m_ExprnSymbols.AddSymbol(Name + ".NumEntTrans", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Num Ent Trans", SemanticType.DStat, Name, ModDefName);
                    break;
                // Adds the two Output quantity statistics, matching rows 2 and 3 of the Tank
                // replacement table.
                case "TANK":
                    // clsTank.AddStatistics()
                    m_ExprnSymbols.AddSymbol(Name + ".QuantityAdded", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Quantity Added", SemanticType.Output, Name, ModDefName);

                    m_ExprnSymbols.AddSymbol(Name + ".QuantityRemoved", "Variable", ExprnBldrSymbolType.ArenaVariable, ExprnBldrDataType.Real, "Quantity Removed", SemanticType.Output, Name, ModDefName);
                    break;
                // Any other type name, including singular forms such as "QUEUE" or "TRANSPORTER",
                // adds no symbols and raises no error.
                default:

                    break;

            }

        }

    }
}

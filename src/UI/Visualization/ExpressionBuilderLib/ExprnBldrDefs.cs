using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using ELDENIA.ADK.UI;

namespace ELDENIA.Arena.UI.Visualization.ExpressionBuilderLib
{
    /// <summary>
    /// Enumerates the three types of symbols that ExprnBldr supports:
    ///    these types are helpful in creating the tooltip for the symbol item.
    /// </summary>
    public enum ExprnBldrSymbolType
      {
         /// <summary>
         /// Undefined is the default (0) for an unset symbol; there are four real kinds besides it.
         /// </summary>
         Undefined,
         ArenaVariable,
         ArenaFunction,
         UserVariable,
         UserArray
      }

      /// <summary>
      /// Enumerates the three types of data supported by this expression builder.
      /// </summary>
      public enum ExprnBldrDataType { Undefined, Real, String };

      /// <summary>
      /// Enum defines the list of semantic types that this expression builder supports.
      /// </summary>
      public enum SemanticType { Undefined, DStat, CStat, Tally, Counter, Output };

      /// <summary>
      /// Struct defines a single function parameter.
      /// </summary>
      public struct ExprnBldrFuncParam
      {
         /// <summary>
         /// Name of the function parameter.
         /// </summary>
         public string Name;
         /// <summary>
         /// Description of the function parameter.
         /// </summary>
         public string Description;
         /// <summary>
         /// Ordinal position of the function parameter, beginning at 1.
         /// </summary>
         public int OrdinalPos;
         /// <summary>
         /// Data type of the function parameter.
         /// </summary>
         public ExprnBldrDataType Type;
         /// <summary>
         /// If the function parameter is a reference to a symbol of known element name list,
         /// this member defines the that list.  Otherwise, this value will be SIMANObjectIDs.Undefined.
         /// </summary>
         public SIMANObjectIDs ExpectedSym;
         /// <summary>
         /// Indicates whether the function parameteter is optional.
         /// </summary>
         public bool Optional;
         /// <summary>
         /// Indicates whether the function parameter is repeating.
         /// </summary>
         public bool Repeats;
      }

      /// <summary>
      /// Important values for working with lookup lists.  This struct was borrowed from SLX
      /// in order to provide the same list numbers so that we could continue supporting the
      /// existing lookup lists, even though they came from SLX.
      /// </summary>
      struct LookupListItem
      {
         /// <summary>
         /// The list numbers must stay equal to the existing lookup list numbers, or existing
         /// lookup lists stop resolving.
         /// </summary>
         public int ListNumber;
         /// <summary>
         /// Name of the sub-list within the numbered list.
         /// </summary>
         public string SubListName;
         /// <summary>
         /// A single entry of that list.
         /// </summary>
         public string ListItem;
      }

      /// <summary>
      /// Enumerates the expression builder error states.
      /// </summary>
    public enum ExprnError
    {
        /// <summary>
        /// Nothing's wrong!  Expression is legal.
        /// </summary>
        NoError,
        /// <summary>
        /// Syntax error.
        /// </summary>
        Syntax,
        /// <summary>
        /// Undefined function.
        /// </summary>
        UndefFunc,
        /// <summary>
        /// Undefined variable.
        /// </summary>
        UndefVar,
        /// <summary>
        /// Undefined expression.
        /// </summary>
        UndefExp,
        /// <summary>
        /// Illegal operation.
        /// </summary>
        IllegalOper,
        /// <summary>
        /// Data type mismatch.
        /// </summary>
        DataType,
        /// <summary>
        /// Left parenthesis mis-match.
        /// </summary>
        LeftParen,
        /// <summary>
        /// Right parenthesis mis-match.
        /// </summary>
        RightParen,
        /// <summary>
        /// List of parameters to a function contains too few parameters.
        /// </summary>
        FewParams,
        /// <summary>
        /// List of parameters to a function contains too many parameters.
        /// </summary>
        ManyParams,
        /// <summary>
        /// Unknown error.
        /// </summary>
        Unknown
    }

    /// <summary>
    /// This enumeration defines the symbol types that ExprnBldr supports.  In broader terms,
    /// there are modules, files, and elements.  Modules define the categories of variables in
    /// the model.  Files define the possible files of the model.  Elements define the possible
    /// elements defined by the file.  The SIMAN constant values are preserved so that this
    /// symbol will properly map to existing symbol group 1, subgroup 1 (i.e. _SymbolsDict in
    /// ExprnLogic.cs).
    /// </summary>
    public enum SIMANObjectIDs
    {
        /// <summary>
        /// No object expected.
        /// </summary>
        Undefined = -1,
        /// <summary>
        /// Beginning of the list of Project section files and elements.
        /// All of these have direct relationships back to the Project module.
        /// </summary>
        BeginList = 0,
        /// <summary>
        /// Project module.
        /// </summary>
        ProjectList = 1,
        /// <summary>
        /// DiscreteList file.
        /// </summary>
        DiscreteList = 2,
        /// <summary>
        /// ContinuousList file.
        /// </summary>
        ContinuousList = 3,
        /// <summary>
        /// IncludeList file.
        /// </summary>
        IncludeList = 4,
        /// <summary>
        /// AttributesList file.
        /// </summary>
        AttributesList = 5,
        /// <summary>
        /// FilesList file.
        /// </summary>
        FilesList = 6,
        /// <summary>
        /// ParametersList file.
        /// </summary>
        ParametersList = 7,
        /// <summary>
        /// SchedulesList file.
        /// </summary>
        SchedulesList = 8,
        /// <summary>
        /// TablesList file.
        /// </summary>
        TablesList = 9,
        /// <summary>
        /// StaticsList file.
        /// </summary>
        StaticsList = 10,
        /// <summary>
        /// StoragesList file.
        /// </summary>
        StoragesList = 11,
        /// <summary>
        /// VariablesList file.
        /// </summary>
        VariablesList = 12,
        /// <summary>
        /// SeedsList file.
        /// </summary>
        SeedsList = 13,
        /// <summary>
        /// SynonymsList file.
        /// </summary>
        SynonymsList = 14,
        /// <summary>
        /// IntersectionsList file.
        /// </summary>
        IntersectionsList = 15,
        /// <summary>
        /// QueuesList file.
        /// </summary>
        QueuesList = 16,
        /// <summary>
        /// PicturesList file.
        /// </summary>
        PicturesList = 17,
        /// <summary>
        /// RecipesList file.
        /// </summary>
        RecipesList = 18,
        /// <summary>
        /// RankingsList file.
        /// </summary>
        RankingsList = 19,
        /// <summary>
        /// FailuresList file.
        /// </summary>
        FailuresList = 20,
        /// <summary>
        /// StatesetsList file.
        /// </summary>
        StatesetsList = 21,
        /// <summary>
        /// ResourcesList file.
        /// </summary>
        ResourcesList = 22,
        /// <summary>
        /// StationsList file.
        /// </summary>
        StationsList = 23,
        /// <summary>
        /// DistancesList file.
        /// </summary>
        DistancesList = 24,
        /// <summary>
        /// LinksList file.
        /// </summary>
        LinksList = 25,
        /// <summary>
        /// NetworksList file.
        /// </summary>
        NetworksList = 26,
        /// <summary>
        /// RedirectsList file.
        /// </summary>
        RedirectsList = 27,
        /// <summary>
        /// TransportersList file.
        /// </summary>
        TransportersList = 28,
        /// <summary>
        /// SegmentsList file.
        /// </summary>
        SegmentsList = 29,
        /// <summary>
        /// ConveyorsList file.
        /// </summary>
        ConveyorsList = 30,
        /// <summary>
        /// SequencesList file.
        /// </summary>
        SequencesList = 31,
        /// <summary>
        /// CstatsList file.
        /// </summary>
        CstatsList = 32,
        /// <summary>
        /// EventsList file.
        /// </summary>
        EventsList = 33,
        /// <summary>
        /// InitializeList file.
        /// </summary>
        InitializeList = 34,
        /// <summary>
        /// RulesList file.
        /// </summary>
        RulesList = 35,
        /// <summary>
        /// CountersList file.
        /// </summary>
        CountersList = 36,
        /// <summary>
        /// TalliesList file.
        /// </summary>
        TalliesList = 37,
        /// <summary>
        /// DstatsList file.
        /// </summary>
        DstatsList = 38,
        /// <summary>
        /// FrequenciesList file.
        /// </summary>
        FrequenciesList = 39,
        /// <summary>
        /// OutputsList file.
        /// </summary>
        OutputsList = 40,
        /// <summary>
        /// ReplicateList file.
        /// </summary>
        ReplicateList = 41,
        /// <summary>
        /// ArrivalsList file.
        /// </summary>
        ArrivalsList = 42,
        /// <summary>
        /// ExpressionsList file.
        /// </summary>
        ExpressionsList = 43,
        /// <summary>
        /// SetsList file.
        /// </summary>
        SetsList = 44,
        /// <summary>
        /// DistributionsList file.
        /// </summary>
        DistributionsList = 45,
        /// <summary>
        /// TraceList file.
        /// </summary>
        TraceList = 46,
        /// <summary>
        /// BlockagesList file.
        /// </summary>
        BlockagesList = 47,
        /// <summary>
        /// NicknamesList file.
        /// </summary>
        NicknamesList = 48,
        /// <summary>
        /// LevelsList file.
        /// </summary>
        LevelsList = 49,
        /// <summary>
        /// RatesList file.
        /// </summary>
        RatesList = 50,
        /// <summary>
        /// ReportsList file.
        /// </summary>
        ReportsList = 51,
        /// <summary>
        /// ReportLinesList file.
        /// </summary>
        ReportLinesList = 52,
        /// <summary>
        /// TasksList file.
        /// </summary>
        TasksList = 53,
        /// <summary>
        /// EquipmentList file.
        /// </summary>
        EquipmentList = 54,
        /// <summary>
        /// User cannot choose element from these files.  This list is defined so that
        /// Arena utility code (i.e. SIMANElementFunctions) can use ExprnBldr for validation.
        /// </summary>
        ControlList = 55,
        /// <summary>
        /// List of entities.
        /// </summary>
        EntitiesList = 136,
        /// <summary>
        /// Activity areas of entities.
        /// </summary>
        ActivityAreasList = 138,
        /// <summary>
        /// Tanks.
        /// </summary>
        TanksList = 148,
        /// <summary>
        /// Sensors.
        /// </summary>
        SensorsList = 149,
        /// <summary>
        /// I/O Connections.
        /// </summary>
        IOConnectionsList = 150,
        /// <summary>
        /// Periodic time average statistics.
        /// </summary>
        DstatsPeriodicList = 151,
        /// <summary>
        /// Periodic time frequency statistics.
        /// </summary>
        FrequenciesPeriodicList = 152,
        /// <summary>
        /// Beginning of the list of Project section modules; all of which do not have a direct
        /// relationship back to the Project module.  They can be connected through the element
        /// that defines them.
        /// </summary>
        AttributeModules = 200,
        /// <summary>
        /// Entity module.
        /// </summary>
        EntityModules = 201,
        /// <summary>
        /// Queue module.
        /// </summary>
        QueueModules = 202,
        /// <summary>
        /// Resource module.
        /// </summary>
        ResourceModules = 203,
        /// <summary>
        /// Variable module.
        /// </summary>
        VariableModules = 204,
        /// <summary>
        /// Schedule module.
        /// </summary>
        ScheduleModules = 205,
        /// <summary>
        /// Set module.
        /// </summary>
        SetModules = 206,
        /// <summary>
        /// Advanced Set module.
        /// </summary>
        AdvancedSetModules = 207,
        /// <summary>
        /// Expression module.
        /// </summary>
        ExpressionModules = 208,
        /// <summary>
        /// Failure module.
        /// </summary>
        FailureModules = 209,
        /// <summary>
        /// File module.
        /// </summary>
        FileModules = 210,
        /// <summary>
        /// Stateset module.
        /// </summary>
        StateSetModules = 211,
        /// <summary>
        /// Statistic module.
        /// </summary>
        StatisticModules = 212,
        /// <summary>
        /// Storage module.
        /// </summary>
        StorageModules = 213,
        /// <summary>
        /// Sequence module.
        /// </summary>
        SequenceModules = 214,
        /// <summary>
        /// Conveyor module.
        /// </summary>
        ConveyorModules = 215,
        /// <summary>
        /// Segment module.
        /// </summary>
        SegmentModules = 216,
        /// <summary>
        /// Transporter module.
        /// </summary>
        TransporterModules = 217,
        /// <summary>
        /// Distance module.
        /// </summary>
        DistanceModules = 218,
        /// <summary>
        /// Network module.
        /// </summary>
        NetworkModules = 219,
        /// <summary>
        /// Network link module.
        /// </summary>
        NetworkLinkModules = 220,
        /// <summary>
        /// Activity-area module.
        /// </summary>
        ActivityAreaModules = 221,
        /// <summary>
        /// Regulator-set module.
        /// </summary>
        RegulatorSetModules = 222,
        /// <summary>
        /// Station module.
        /// </summary>
        StationModules = 223,
        /// <summary>
        /// Tank module.
        /// </summary>
        TankModules = 224,

        /// <summary>
        /// Lists only the element names rather than the lists that they belong to,
        /// for the requested module.
        /// </summary>
        ElementNames = 300
    }

    /// <summary>
    /// Enumeration that defines the token types that are important to the expression builder logic.
    /// </summary>
    public enum TokenTypes
    {
        /// <summary>
        /// The default.
        /// </summary>
        Undefined,
        /// <summary>
        /// Enumerates the token type "string constant".
        /// </summary>
        String,
        /// <summary>
        /// Enumerates the token type "numerical constant".
        /// </summary>
        Number,
        /// <summary>
        /// Enumerates the token type "variable".
        /// </summary>
        Variable,
        /// <summary>
        /// Enumerates the token type "comma".
        /// </summary>
        Comma,
        /// <summary>
        /// Enumerates the token type "operator".
        /// </summary>
        Operator,
        /// <summary>
        /// Enumerates the token type "left or right parenthesis".
        /// </summary>
        Parenthesis,
        /// <summary>
        /// Enumerates the token type "expression".
        /// </summary>
        Expression,
        /// <summary>
        /// Enumerates the token type "function".
        /// </summary>
        Function,
        /// <summary>
        /// Enumerates the token type "parameter".
        /// </summary>
        Parameter
    }
}

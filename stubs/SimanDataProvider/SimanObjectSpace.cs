// Stand-in for the simulation engine's object spaces (ELDENIA.Arena.SimanDataProvider.SimanObjectSpace).
// The numbering is the program's own SIMANObjectIDs (src/UI/Visualization/ExpressionBuilderLib/ExprnBldrDefs.cs),
// paired name by name with the element lists of Elements.GetUserDefinedElements; the program casts between the two.
namespace ELDENIA.Arena.SimanDataProvider
{
    /// <summary>
    /// The kinds of objects a simulation model holds, numbered as the program's SIMANObjectIDs.
    /// </summary>
    public enum SimanObjectSpace
    {
        Simulate = 0,
        ModelLogicalType = 1,
        DataArray = 2,
        Continuous = 3,
        Include = 4,
        AttributeNames = 5,
        Files = 6,
        ParameterNames = 7,
        Schedule = 8,
        Dataset = 9,
        DataStatistics = 10,
        Storages = 11,
        VariableNames = 12,
        RandomStreamSeed = 13,
        Node = 15,
        QueueNames = 16,
        Pictures = 17,
        Recipe = 18,
        ModelLogicalRanking = 19,
        Failure = 20,
        Stateset = 21,
        Resource = 22,
        StationNames = 23,
        DistanceUnit = 24,
        LinkName = 25,
        Network = 26,
        Redirect = 27,
        Transporters = 28,
        Segment = 29,
        Conveyors = 30,
        Sequence = 31,
        ModelLogicalCStat = 32,
        EventNames = 33,
        DeleteResponses = 34,
        Rules = 35,
        Counters = 36,
        Tally = 37,
        ModelLogicalDStat = 38,
        ModelLogicalFrequency = 39,
        ModelLogicalOutput = 40,
        Replicate = 41,
        Arrivals = 42,
        ModelLogicalEditor = 43,
        Set = 44,
        ModelLogicalDistribution = 45,
        Trace = 46,
        Blockage = 47,
        DefinedNicknames = 48,
        LevelManager = 49,
        ModelLogicalRate = 50,
        ModelLogicalUtilRepeat = 51,
        ModelLogicalUtilReport = 52,
        ModelLogicalTasks = 53,
        EntityTypes = 136,
        ActivityArea = 138,
        Tanks = 148,
        ModelLogicalDStatPeriodic = 151,
        ModelLogicalFrequencyPeriodic = 152,

        // The module instances behind the "Attribute", "Variable" and "Expression" module definitions
        // (SIMANObjectIDs AttributeModules, VariableModules, ExpressionModules).
        Attribute = 200,
        Variable = 204,
        Expression = 208
    }
}

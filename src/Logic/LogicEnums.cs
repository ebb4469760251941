/*
 * Defines two enums: one picks flat or hierarchical display, the other lists the Scenarios,
 * Controls, Responses and Charts folder kinds.
 */
namespace ELDENIA.Arena.Logic
{
    public enum DisplayList
    {
        Flat,
        Hierarchical
    }

    public enum PanFolderType
    {
        Scenarios,
        Controls,
        Responses,
        Charts
    }
}

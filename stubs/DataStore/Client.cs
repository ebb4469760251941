// Stand-in for the document store's client namespace (ELDENIA.DataStore.Client), which the plug-in's files
// import without using anything from it; a namespace of a referenced assembly is visible only with a type in it.
namespace ELDENIA.DataStore.Client
{
    internal static class NamespacePlaceholder
    {
    }
}

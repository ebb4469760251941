// Stand-in for the document store's member interface (ELDENIA.DataStore.Engine.IMember):
// every object of the document model is one; the host's business classes hand them out as such.
namespace ELDENIA.DataStore.Engine
{
    public interface IMember
    {
    }
}

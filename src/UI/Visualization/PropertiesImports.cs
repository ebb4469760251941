// Namespaces of the program that the property files import without using anything from them.
namespace ELDENIA.Arena.UI.Actions
{
}

namespace ELDENIA.Arena.UI.Visualization.Mvp
{
}

// Namespaces of the program that the Logic and explorer files import without using anything from them.
namespace ELDENIA.Arena.GlobalAccess
{
}

namespace ELDENIA.Arena.VDC
{
}

namespace ELDENIA.Arena.UI.Services.Layout
{
}

namespace ELDENIA.Arena.Utility.Helper
{
}

// Placeholders for outside namespaces that src/ files import but use nothing from: ESL.DataExchange, DataSchema,
// ELDENIA.Arena3DObjects.CommonDialogs, ELDENIA.ProUI.Integration.Design, ELDENIA.UI.General, ELDENIA.Utilities,
// ELDENIA.Utilities.Mapping, ELDENIA.DirectX. A namespace of a referenced assembly is visible only when it holds
// a type, so each holds one internal, empty type and nothing else.
namespace ESL.DataExchange
{
    internal static class Placeholder
    {
    }
}

namespace DataSchema
{
    internal static class Placeholder
    {
    }
}

namespace ELDENIA.Arena3DObjects.CommonDialogs
{
    internal static class Placeholder
    {
    }
}

namespace ELDENIA.ProUI.Integration.Design
{
    internal static class Placeholder
    {
    }
}

namespace ELDENIA.UI.General
{
    internal static class Placeholder
    {
    }
}

namespace ELDENIA.Utilities
{
    internal static class Placeholder
    {
    }
}

namespace ELDENIA.Utilities.Mapping
{
    internal static class Placeholder
    {
    }
}

namespace ELDENIA.DirectX
{
    internal static class Placeholder
    {
    }
}

// Stand-in for host framework namespaces (ELDENIA.ADK.*) that the plug-in's files import but use nothing from.
// A namespace of a referenced assembly is visible only when it holds a type, so each gets one internal type.
namespace ELDENIA.ADK.ProjectManagement { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.TransferFunction.Configuration.Range.Integer { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.TypeGallery { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.Utility { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.Automation { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.Browsers { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.Defines { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.EmailTab { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.ExplorerMenuItems { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.Localization { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.PropertyGrids.Editors { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.RenderClasses.EventArguments { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.BusinessClasses.PropertyWrapperGrid { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.BusinessClasses.Serialization { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.ToolWindows.ExpProp { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.ToolWindows.PropGrid { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.ToolWindows.PropertyTypeEditors { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.ToolWindows.TypeConverters { internal static class NamespacePlaceholder { } }
namespace ELDENIA.ADK.UI.Visualization { internal static class NamespacePlaceholder { } }

// Stand-in for ComCtrlsNet.MenuItemEx and ComCtrlsNet.ToolBarButtonEx of the ComCtrlsNet common-controls
// library: a menu item and a toolbar button that carry the parameter of the action they start.
using System.Windows.Forms;

namespace ComCtrlsNet
{
    /// <summary>A menu item with the parameter of its action.</summary>
    public class MenuItemEx : MenuItem
    {
        public string ActionParameter { get; set; }
    }

    /// <summary>A toolbar button with the parameter of its action.</summary>
    public class ToolBarButtonEx : ToolBarButton
    {
        public string ActionParameter { get; set; }
    }
}

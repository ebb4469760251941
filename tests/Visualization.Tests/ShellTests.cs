/*
 * Checks that booting the shell registers the plug-in's services, types, editors, states and menu
 * items in the shell's static registries, and that the boot left a visualization root open in a
 * dashboard editor with no reports. Booted.Run passes in the shell, and every assertion reads a
 * registry or a Booted property, so this test starts nothing itself.
 */
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.ToolWindows.Visualization;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.States;
using ELDENIA.Arena.UI.Visualization.ToolWindows;
using Xunit;

namespace Visualization.Tests
{
    public class ShellTests
    {
        [Fact]
        public void Boot_RegistersThePlugInThroughItsAttributesAndOpensANewDashboard()
        {
            // The checks run inside Booted.Run, so they see the registries as the boot filled
            // them, not as this test would.
            Booted.Run(shell =>
            {
                Assert.NotNull(CServiceManager.Instance.Services[typeof(ArenaServiceProvider)]);
                Assert.NotNull(CServiceManager.Instance.Services[typeof(VisualizationServiceProvider)]);
                // The document's element names key the business class, wrapper and editor tables,
                // so one name maps to a class, a property wrapper and an editor.
                Assert.Equal(typeof(BCDashboard), CDataAccessServiceProvider.Instance.BusinessClassTypes["ELDENIA.Arena3D.Design.Dashboard"]);
                Assert.Equal(typeof(PGWVisualization), PGWBase.WrapperTypes["ELDENIA.Arena3D.Design.Visualization"]);
                Assert.Equal(typeof(DashboardEditor), EditorWindowsServiceProvider.Instance.EditorTypes["ELDENIA.Arena3D.Design.Dashboard"].EditorType);
                Assert.Equal("editorexplorer", ToolWindowsServiceProvider.Instance.ToolWindowTypes[typeof(EditorExplorerToolWindow)]);
                Assert.Contains(typeof(Visualization_SimulationMode), CStateServiceProvider.Instance.StateTypes);
                Assert.Contains(typeof(ValidationErrorItem), TaskListControl.ItemTypes);
                Assert.Contains(MenuServiceProvider.Instance.MenuItems, item => item.Path == "Run/Go");
                Assert.Contains(MenuServiceProvider.Instance.ContextMenuItems, item => item.Path == "CleanResources");

                // BootRoot, BootEditor and BootReports are read last; an empty report list means
                // the boot raised nothing.
                Assert.IsType<BCVisualization>(Booted.BootRoot);
                Assert.IsType<DashboardEditor>(Booted.BootEditor);
                Assert.Empty(Booted.BootReports);
            });
        }
    }
}

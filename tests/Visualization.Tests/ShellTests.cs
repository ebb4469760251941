using System;
using System.Linq;
using System.Windows.Forms;
using ELDENIA.ADK.UI;
using ELDENIA.ADK.UI.RenderClasses;
using ELDENIA.ADK.UI.Services;
using ELDENIA.ADK.UI.ToolWindows;
using ELDENIA.Arena.Logic;
using ELDENIA.Arena.UI.Services.Visualization;
using ELDENIA.Arena.UI.ToolWindows.Visualization;
using ELDENIA.Arena.UI.Visualization;
using ELDENIA.Arena.UI.Visualization.States;
using ELDENIA.Arena.UI.Visualization.ToolWindows;
using ELDENIA.Arena3D.Design;
using Xunit;

namespace Visualization.Tests
{
    public class ShellTests
    {
        [Fact]
        public void Boot_RegistersThePlugInThroughItsAttributesAndOpensANewDashboard()
        {
            Booted.Run(shell =>
            {
                Assert.NotNull(CServiceManager.Instance.Services[typeof(ArenaServiceProvider)]);
                Assert.NotNull(CServiceManager.Instance.Services[typeof(VisualizationServiceProvider)]);
                Assert.Equal(typeof(BCDashboard), CDataAccessServiceProvider.Instance.BusinessClassTypes["ELDENIA.Arena3D.Design.Dashboard"]);
                Assert.Equal(typeof(PGWVisualization), PGWBase.WrapperTypes["ELDENIA.Arena3D.Design.Visualization"]);
                Assert.Equal(typeof(DashboardEditor), EditorWindowsServiceProvider.Instance.EditorTypes["ELDENIA.Arena3D.Design.Dashboard"].EditorType);
                Assert.Equal("editorexplorer", ToolWindowsServiceProvider.Instance.ToolWindowTypes[typeof(EditorExplorerToolWindow)]);
                Assert.Contains(typeof(Visualization_SimulationMode), CStateServiceProvider.Instance.StateTypes);
                Assert.Contains(typeof(ValidationErrorItem), TaskListControl.ItemTypes);
                Assert.Contains(MenuServiceProvider.Instance.MenuItems, item => item.Path == "Run/Go");
                Assert.Contains(MenuServiceProvider.Instance.ContextMenuItems, item => item.Path == "CleanResources");

                Assert.IsType<BCVisualization>(Booted.BootRoot);
                Assert.IsType<DashboardEditor>(Booted.BootEditor);
                Assert.Empty(Booted.BootReports);
            });
        }

        [Fact]
        public void Shell_DrivesAMenuItemAndAContextMenuItemThroughItsOwnDispatch()
        {
            Booted.Run(shell =>
            {
                if (CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot == null)
                {
                    CDataAccessServiceProvider.Instance.CreateDocument(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ShellTests.a23"), "Dashboard");
                }
                ELDENIA.Arena3D.Design.Visualization visualization = ((BCVisualization)CDataAccessServiceProvider.Instance.DocumentPort.DocumentRoot).Data;
                ToolStripMenuItem run = (ToolStripMenuItem)shell.MainMenuStrip.Items["Run"];
                ToolStripItem animation = run.DropDownItems["Run/EnableArenaAnimation"];
                bool animated = visualization.EnableArenaAnimation;
                animation.PerformClick();
                Assert.NotEqual(animated, visualization.EnableArenaAnimation);
                Assert.Equal(visualization.EnableArenaAnimation, ((ToolStripMenuItem)animation).Checked);

                ToolWindow activated = null;
                EventHandler<ToolWindowEventArgs> onActivated = (sender, e) => activated = e.ToolWindow;
                ToolWindowsServiceProvider.Instance.ToolWindowActivated += onActivated;
                DocumentExplorerToolWindow explorer = DocumentExplorerToolWindow.Instance;
                RCBase library = explorer.RootNode.Nodes.Cast<RCBase>().Single(node => node.SCReference.UnderlyingData is Library);
                Assert.True(explorer.SelectNode(library.Name));
                ContextMenuStrip menu = explorer.Controls.OfType<ExplorerControl>().Single().ContextMenuStrip;
                menu.Items["Properties"].PerformClick();
                ToolWindowsServiceProvider.Instance.ToolWindowActivated -= onActivated;
                Assert.Same(PropertyToolWindow.Instance, activated);
            });
        }
    }
}

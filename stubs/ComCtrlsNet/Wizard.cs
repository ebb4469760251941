// Stand-in for the wizard classes of the ComCtrlsNet common-controls library: the wizard control, its pages,
// and the base of the objects that load and save the data of one page.
using System.Windows.Forms;

namespace ComCtrlsNet
{
    /// <summary>The control that holds the pages of a wizard.</summary>
    public class WizardControl : ContainerControl
    {
    }

    /// <summary>One page of a wizard.</summary>
    public class WizardPage : Panel
    {
    }

    /// <summary>Loads the data of one page of a wizard when the page is entered and saves it when it is left.</summary>
    public abstract class PageNavigator
    {
        protected WizardControl m_Owner;

        protected PageNavigator(WizardControl owner, WizardPage page)
        {
            m_Owner = owner;
        }

        public virtual void LoadPageData()
        {
        }

        public virtual void SavePageData()
        {
        }
    }
}

/*
 * Links a chart wizard page to the wizard's expression grid. On load, a chart-based Properties
 * object passes its hosting chart control to the grid. For series charts only, it also passes the
 * chart type and loads the grid data. On save, the page copies the grid's dirty state to the
 * wizard and then commits the grid.
 */
using System;



using System.Windows.Forms;




using ComCtrlsNet;

using ELDENIA.ADK.UI;

using ELDENIA.ADK.UI.BusinessClasses;



namespace ELDENIA.Arena.UI.Visualization

{
    class PageSeriesValues : PageNavigator

    {

        ChartWizard m_wizard;



        public PageSeriesValues(WizardControl owner, WizardPage page)

            : base(owner, page)

        {

            m_wizard = (ChartWizard)m_Owner.ParentForm;

        }



        public override void  LoadPageData()

        {

 	        if (m_wizard.Properties is ChartProperties)

            {

                // Assumes the Parent of ChartProperties is an MSChartControl, otherwise the cast
                // throws InvalidCastException.
                m_wizard.expressionGrid.ChartControl = ((MSChartControl)((ChartProperties)m_wizard.Properties).Parent).chart1;

                if (m_wizard.Properties is SeriesChartProperties)

                {

                    m_wizard.expressionGrid.MainType = ((SeriesChartProperties)m_wizard.Properties).Type;

                    m_wizard.expressionGrid.LoadData();

                }

            }

        }



        public override void  SavePageData()

        {

            // The dirty flag is read before CommitData runs. The flag only ever sets the wizard's
            // IsDirty to true and never clears it.
            if (m_wizard.expressionGrid.IsDirty)

                m_wizard.IsDirty = true;

            m_wizard.expressionGrid.CommitData();

        }

    }

}

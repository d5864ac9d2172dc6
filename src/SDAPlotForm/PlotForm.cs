using System;
using System.Windows.Forms;

using SDAInterface;
using SDAPlotForm.Component;

namespace SDAPlotForm
{
    /// <summary>
    /// A form that shows figures: each in a PlotPanel filling windowLatticeContainer, with its tab
    /// in tabStrip1 above it; choosing a tab brings its figure to the front.
    /// </summary>
    public class PlotForm : Form, ILanguage
    {
        public static string strMessageTitle = string.Empty;

        protected Panel windowLatticeContainer;
        protected TabControl tabStrip1;

        private int figureCount;

        public PlotForm()
        {
            windowLatticeContainer = new Panel();
            windowLatticeContainer.Name = "windowLatticeContainer";
            windowLatticeContainer.Dock = DockStyle.Fill;

            tabStrip1 = new TabControl();
            tabStrip1.Name = "tabStrip1";
            tabStrip1.Dock = DockStyle.Top;
            tabStrip1.Height = 24;
            tabStrip1.SelectedIndexChanged += new EventHandler(tabStrip1_SelectedIndexChanged);

            // The container is docked last, so it fills what the tab strip leaves.
            Controls.Add(windowLatticeContainer);
            Controls.Add(tabStrip1);
        }

        /// <summary>
        /// Shows the figure in a new PlotPanel with a tab of its own, and selects that tab.
        /// </summary>
        public void AddFigure(Figure figure)
        {
            PlotPanel plotPanel = new PlotPanel(figure);
            plotPanel.Dock = DockStyle.Fill;
            windowLatticeContainer.Controls.Add(plotPanel);

            TabPage tabPage = new TabPage("Figure " + (++figureCount));
            tabPage.Tag = plotPanel;
            tabStrip1.TabPages.Add(tabPage);
            tabStrip1.SelectedTab = tabPage;
            plotPanel.BringToFront();
        }

        public void LanguageChanged(string file, string section)
        {
            foreach (Control control in windowLatticeContainer.Controls)
            {
                ILanguage language = control as ILanguage;

                if (language != null)
                    language.LanguageChanged(file, section);
            }
        }

        private void tabStrip1_SelectedIndexChanged(object sender, EventArgs e)
        {
            Control plotPanel = tabStrip1.SelectedTab == null ? null : tabStrip1.SelectedTab.Tag as Control;

            if (plotPanel != null)
                plotPanel.BringToFront();
        }
    }
}

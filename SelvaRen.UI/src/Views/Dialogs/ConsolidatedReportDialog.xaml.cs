/*
 * Loads the XAML-defined layout via InitializeComponent and adds nothing further.
 */
using System.Windows.Controls;

namespace SelvaRen.UI.Views.Dialogs
{
    public partial class ConsolidatedReportDialog : UserControl
    {
        public ConsolidatedReportDialog()
        {
            InitializeComponent();
        }
    }
}

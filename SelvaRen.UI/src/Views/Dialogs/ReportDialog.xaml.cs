/*
 * Loads its XAML layout through InitializeComponent; adds nothing else.
 */
using System.Windows.Controls;

namespace SelvaRen.UI.Views.Dialogs
{
    public partial class ReportDialog : UserControl
    {
        public ReportDialog()
        {
            InitializeComponent();
        }
    }
}

/*
 * Only loads its XAML-defined layout through InitializeComponent, adding nothing else.
 */
using System.Windows.Controls;

namespace SelvaRen.UI.Views.Dialogs
{
    public partial class AddEditRuleSetDialog : UserControl
    {
        public AddEditRuleSetDialog()
        {
            InitializeComponent();
        }
    }
}

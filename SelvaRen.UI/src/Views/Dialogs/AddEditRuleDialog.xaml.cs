/*
 * Loads its XAML-defined layout through InitializeComponent; no other behaviour.
 */
using System.Windows.Controls;

namespace SelvaRen.UI.Views.Dialogs
{
    public partial class AddEditRuleDialog : UserControl
    {
        public AddEditRuleDialog()
        {
            InitializeComponent();
        }
    }
}

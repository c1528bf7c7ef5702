/*
 * Hosts a user control bound to an OsdViewModel it creates itself, and lets callers ask that model
 * to rebuild its CB options.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZentaTia.OSDWindow {
    /// <summary>
    /// OSDViewUC.xaml 的交互逻辑
    /// </summary>
    public partial class OSDViewUC : UserControl
    {
        ViewModel.OsdViewModel model = new ViewModel.OsdViewModel();
        public OSDViewUC()
        {
            InitializeComponent();
            this.DataContext = model;
        }
        public void resyncCBOptions()
        {
            model.updateCBOptions();
            
        }
    }
}

/*
 * A user control whose XAML binds to the shared OSDSettingManager instance and which, on
 * construction, opens a named-pipe service host so other processes can drive the panel through
 * ZentaTiaService.
 */
using ZentaTia.WCF;
using System.ServiceModel;
using System.Windows.Controls;
using RenlaLor;
namespace RenlaLor
{
    /// <summary>
    /// Interaction logic for UserControl1.xaml
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        static string serviceAddress = @"net.pipe://serviceHostName/ZentaTiaService";
        ServiceHost m_Service;

        ChannelFactory<IZentaTiaService> factory = new ChannelFactory<IZentaTiaService>(
            new NetNamedPipeBinding(System.ServiceModel.NetNamedPipeSecurityMode.None),
            new EndpointAddress(serviceAddress));

        OSDSettingManager model = OSDSettingManager.Manager;

        public UserControl1()
        {
            InitializeComponent();
            // Binding to Manager means this control shows the same state that the service
            // operations write.
            this.DataContext = model;
            StartupWCFService();
        }

        private void StartupWCFService()
        {
            string hostName = "net.pipe://localhost";
            m_Service = new ServiceHost(typeof(ZentaTiaService),
                new System.Uri(hostName));
            m_Service.AddServiceEndpoint(typeof(IZentaTiaService), 
                new NetNamedPipeBinding(System.ServiceModel.NetNamedPipeSecurityMode.None), "ZentaTiaService");
            // Opening fails and throws if another host already listens at this pipe address, e.g.
            // when a second control is constructed.
            m_Service.Open();
        }
    }
}

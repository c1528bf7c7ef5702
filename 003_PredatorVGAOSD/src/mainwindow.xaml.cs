/*
 * Shows the OSD as a WPF window bound to the shared OSDSettingManager singleton, and opens a
 * named-pipe WCF host so another process can change those settings. During construction it reads
 * the initial panel visibility from the current user's registry, starts the host, and subscribes
 * to the manager's position and size events. A size change resizes the window and then re-anchors
 * it to the chosen corner of the primary work area. Once a native handle exists, the window is
 * given the tool-window style and passed to WindowHelper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.ServiceModel;

using RenlaLor;
using PredatorVGAOSD.OSD_WCF;

using Microsoft.Win32;

namespace PredatorVGAOSD
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        // #############
        // Window Style
        // #############
        public enum GWL
        {
            /// <summary>
            /// These are the standard Win32 indices for GetWindowLong and SetWindowLong; only
            /// GWL_EXSTYLE is used here.
            /// </summary>
            GWL_WNDPROC = -4,
            GWL_HINSTANCE = -6,
            GWL_HWNDPARENT = -8,
            GWL_STYLE = -16,
            GWL_EXSTYLE = -20,
            GWL_USERDATA = -21,
            GWL_ID = -12
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(int hWnd, int nIndex, int dwNewLong);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern IntPtr GetWindowLongPtr(IntPtr hWnd, int nIndex);

        // ##############
        // WCF Service
        // ##############
        private static String serviceAddress = @"net.pipe://serviceHostName/PredatorVGAService";

        ChannelFactory<IPredatorVGAService> factory = new ChannelFactory<IPredatorVGAService>(
            new NetNamedPipeBinding(NetNamedPipeSecurityMode.None),
            new EndpointAddress(serviceAddress));

        private System.ServiceModel.ServiceHost m_Service;

        // #################
        // Main Application
        // #################
        private OSDSettingManager model = OSDSettingManager.Manager;
        /// <summary>
        /// Gap, in device-independent pixels, kept between the window and the work-area edges at
        /// every corner.
        /// </summary>
        private int paddingSpace = 10; // 10px
        /// <summary>
        /// Last ratio chosen by ReceiveNewPanelSizeValue: 1.0, 1.5 or 2.0.
        /// </summary>
        private double currWindowSizeRatio = 1.0;

        public MainWindow()
        {
            InitializeComponent();
            // The DataContext is the same singleton instance that the WCF service writes to.
            this.DataContext = this.model;

            // The saved visibility is applied before the host opens, so it is already in place
            // before any client call can change it.
            setupOriginalOSDVisibleStatus();
            StartupWCFService();

            OSDSettingManager.Manager.ChangePosition += ReceiveNewPositionValue;
            OSDSettingManager.Manager.ChangePanelSize += ReceiveNewPanelSizeValue;
            // The style change waits for Loaded because the native window handle does not exist
            // yet during construction.
            this.Loaded += MainWindow_Loaded;

        }
        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper wndHelper = new WindowInteropHelper(this);

            int exStyle = (int)GetWindowLongPtr(wndHelper.Handle, (int)GWL.GWL_EXSTYLE);
            // WS_EX_TOOLWINDOW keeps the window out of the taskbar and the Alt+Tab list. The
            // current extended bits are read first and OR-ed together with it, so no style that is
            // already set is lost.
            exStyle |= 0x80; // WS_EX_TOOLWINDOW
            SetWindowLong32(wndHelper.Handle.ToInt32(), (int)GWL.GWL_EXSTYLE, exStyle);

            this.ShowInTaskbar = false;
        }

        // ###################################
        // Event Handler for Every UI Element
        // ###################################
        private void setupOriginalOSDVisibleStatus()
        {
            try
            {
                //HKEY_CURRENT_USER\SOFTWARE\Alririo\ZentaTia, where the main program writes ShowOSD
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Alririo\ZentaTia", RegistryKeyPermissionCheck.ReadWriteSubTree))
                {

                    if (key != null)
                    {
                        object o = key.GetValue("ShowOSD");
                        if (o != null)
                        {
                            // A value of "0" collapses the panel and any other string shows it; a
                            // missing value or a missing key also collapses it. A non-string value
                            // such as a DWORD makes osdVisible null, so Equals throws, the catch
                            // logs the exception and the manager's visibility stays as it was.
                            string osdVisible = o as string;
                            Console.WriteLine(osdVisible);

                            if (osdVisible.Equals("0"))
                            {
                                OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Collapsed;
                            }
                            else
                            {
                                OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Visible;
                            }
                        }
                        else
                        {
                            OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }

        }
        public void ReceiveNewPositionValue(string value)
        {

            // WorkArea is the primary display minus the taskbar, so every corner is taken from it
            // and stays clear of a taskbar on any side.
            double screenLeft = SystemParameters.WorkArea.Left;
            double screenTop = SystemParameters.WorkArea.Top;
            double screenWidth = SystemParameters.WorkArea.Width;
            double screenHeight = SystemParameters.WorkArea.Height;

            Console.WriteLine("{0}, {1}", screenWidth, screenHeight);

            // Each corner subtracts the window's current Width and Height, so the size must
            // already be set, as setupWindowSize ensures. Example for RT with a 1920×1040 work
            // area at 0,0 and a 240-wide window: Left = 0 + 1920 − 240 − 10 = 1670, and Top = 0 +
            // 10 = 10. An unrecognised value leaves the window where it is.
            switch (value)
            {
                case "LT":
                    this.Left = screenLeft + this.paddingSpace;
                    this.Top = screenTop + this.paddingSpace;
                    break;

                case "RT":
                    this.Left = screenLeft + screenWidth - this.Width - this.paddingSpace;
                    this.Top = screenTop + this.paddingSpace;
                    break;

                case "LB":
                    this.Left = screenLeft + this.paddingSpace;
                    this.Top = screenTop + screenHeight - this.Height - this.paddingSpace;
                    break;

                case "RB":
                    this.Left = screenLeft + screenWidth - this.Width - this.paddingSpace;
                    this.Top = screenTop + screenHeight - this.Height - this.paddingSpace;
                    break;

                default:
                    break;
            }
        }
        public void ReceiveNewPanelSizeValue(string value)
        {

            Console.WriteLine(value);

            switch (value)
            {
                case "Small":
                    this.currWindowSizeRatio = 1.0;
                    break;
                case "Medium":
                    this.currWindowSizeRatio = 1.5;
                    break;
                case "Large":
                    this.currWindowSizeRatio = 2.0;
                    break;
                default:
                    this.currWindowSizeRatio = 1.0;
                    break;
            }

            // The ratio is applied immediately, so the window is resized and re-anchored in this
            // same call.
            setupWindowSize(currWindowSizeRatio);
        }
        
        // #####################
        // Local Private Method
        // #####################
        private void setupWindowSize(double osdScaleRatio = 1.0)
        {
            // If the panel is enabled and visible, it is collapsed during the resize and shown
            // again afterwards; this flag records that it was showing.
            bool isBeingShowingOSDPanel = false;

            if (OSDSettingManager.Manager.ENABLE == true && OSDSettingManager.Manager.PANEL_VISIBILITY == Visibility.Visible)
            {
                OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Collapsed;
                isBeingShowingOSDPanel = true;
            }

            int windowWidth = 240;
            int windowHeight = 240;

            // Exact double comparisons work here because the only ratios passed in are the
            // literals 1.0, 1.5 and 2.0. Each gives a square of 240 × ratio pixels, e.g. 1.5 gives
            // 360; any other value falls back to 240.
            if (osdScaleRatio == 1.0)
            {
                windowWidth = 240;
                windowHeight = 240;
            }
            else if (osdScaleRatio == 1.5)
            {
                windowWidth = 360;
                windowHeight = 360;
            }
            else if (osdScaleRatio == 2.0)
            {
                windowWidth = 480;
                windowHeight = 480;
            }
            else
            {
                windowWidth = 240;
                windowHeight = 240;
            }

            this.Width = windowWidth;
            this.Height = windowHeight;

            // The position is recalculated after the resize because the right and bottom corners
            // depend on the new Width and Height.
            OSDSettingManager.Manager.RATIO = osdScaleRatio;
            ReceiveNewPositionValue(OSDSettingManager.Manager.POSITION);

            if (OSDSettingManager.Manager.ENABLE == true)
            {
                // The panel is shown again only when this method hid it and it is still collapsed.
                if (isBeingShowingOSDPanel == true && OSDSettingManager.Manager.PANEL_VISIBILITY == Visibility.Collapsed)
                {
                    OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Visible;
                    isBeingShowingOSDPanel = false;
                }
            }

        }

        // ###############################
        // Windows Transparency Extension
        // ###############################
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // OnSourceInitialized is the first point at which the HWND exists, so the handle is
            // read after base runs.
            IntPtr hWnd = new WindowInteropHelper(this).Handle;
            WindowHelper.SetWindowExTransparent(hWnd);
        }

        // ############################
        // WCF Service Startup
        // ############################
        private void StartupWCFService()
        {
            var strHostAddress = "net.pipe://localhost";
            Uri[] baseAddress = new Uri[1];
            baseAddress[0] = new Uri(strHostAddress);

            // Passing the service type rather than an instance lets WCF create PredatorVGAService
            // objects itself. Open is not wrapped in a try block, so an exception it throws, such
            // as one for a pipe address already in use, propagates out of the MainWindow
            // constructor.
            m_Service = new ServiceHost(typeof(PredatorVGAService), baseAddress);

            m_Service.AddServiceEndpoint(typeof(IPredatorVGAService), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), "PredatorVGAService");

            //--------run service---------
            m_Service.Open();

        }
    }
}

/*
 * Defines a named-pipe WCF contract through which another process drives the on-screen display,
 * and a service that implements it by writing each incoming value into the shared
 * OSDSettingManager.Manager singleton. No operation returns a value. Every method only assigns a
 * value, or converts it and then stores it, so any redraw or window movement comes from whatever
 * reacts to the manager's properties and events. Because every service instance writes to the same
 * singleton, a value set by one call stays in place for later calls, whichever instance handles
 * them.
 */
using System.Collections;
using System.ServiceModel;

using RenlaLor;
using System.Windows;
using System.Windows.Media;

namespace PredatorVGAOSD.OSD_WCF
{
    [ServiceContract]
    public interface IPredatorVGAService
    {
        [OperationContract]
        void ShowOSD();

        [OperationContract]
        void HideOSDAnyway();

        [OperationContract]
        void ShowOSDAnyway();

        [OperationContract]
        void SetOSDEnable(bool enable);

        [OperationContract]
        void SetGraphicData(Hashtable dataTable);

        [OperationContract]
        void SetItemsVisibility(Visibility[] visibilityArray);

        [OperationContract]
        void SetBgOpacity(int opacity);

        [OperationContract]
        void SetReadingColor(string readingColorStr);

        [OperationContract]
        void SetTitleColor(string titleColorStr);

        [OperationContract]
        void SetBackgroundColor(string bgColorStr);

        [OperationContract]
        void SetOSDPosition(string positionStr);

        [OperationContract]
        void SetOSDPanelSize(string panelSizeStr);

        [OperationContract]
        void SetOSDPanelTranGpuUsage(string tran_gpu_usage);

        [OperationContract]
        void SetOSDPanelTranGpuTmp(string tran_gpu_tmp);

        [OperationContract]
        void SetOSDPanelTranGpuVolt(string tran_gpu_volt);

        [OperationContract]
        void SetOSDPanelTranGpuClock(string tran_gpu_clock);

        [OperationContract]
        void SetOSDPanelTranMemClock(string tran_mem_clock);

        [OperationContract]
        void SetOSDPanelTranCpuUsage(string tran_cpu_usage);

        [OperationContract]
        void SetOSDPanelTranMemUsage(string tran_mem_usage);

        [OperationContract]
        void SetOSDTemperatureUnit(string temperatureUnitStr);
    }

    /// <summary>
    /// IncludeExceptionDetailInFaults sends the server-side exception text back to the caller as a
    /// fault, so a failed cast or an unparsable colour below shows up at the client.
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class PredatorVGAService : IPredatorVGAService
    {
        /// <summary>
        /// Flips PANEL_VISIBILITY: Visible becomes Collapsed, and Collapsed or Hidden becomes
        /// Visible. HideOSDAnyway and ShowOSDAnyway each force a single state instead.
        /// </summary>
        public void ShowOSD()
        {
            Visibility currVisibility = OSDSettingManager.Manager.PANEL_VISIBILITY;
            OSDSettingManager.Manager.PANEL_VISIBILITY = (currVisibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }
        public void HideOSDAnyway()
        {
            OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Collapsed;
        }
        public void ShowOSDAnyway()
        {
            OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Visible;
        }
        public void SetOSDEnable(bool enable)
        {
            // ENABLE is separate from PANEL_VISIBILITY; MainWindow.setupWindowSize hides and
            // restores the panel around a resize only while ENABLE is true.
            OSDSettingManager.Manager.ENABLE = enable;
        }

        // ########################################
        // 【VGA MAIN】Get Main VGA Setting Value
        // ########################################
        public void SetGraphicData(Hashtable dataTable)
        {
            // Each entry is read with a direct cast, so every numeric key must be present and must
            // hold a boxed double. A missing numeric key throws NullReferenceException when it is
            // unboxed, and an int value throws InvalidCastException; in either case the properties
            // assigned before it keep their new values.
            OSDSettingManager.Manager.CARDNAME          = (string)dataTable["CARDNAME"];
            OSDSettingManager.Manager.GPUUSAGE          = (double)dataTable["GPUUSAGE"];
            OSDSettingManager.Manager.TEMPERATURE       = (double)dataTable["TEMPERATURE"];
            OSDSettingManager.Manager.GPUVOLTAGE        = (double)dataTable["GPUVOLTAGE"];
            OSDSettingManager.Manager.GPUFREQUENCY      = (double)dataTable["GPUFREQUENCY"];
            OSDSettingManager.Manager.VRAMFREQUENCY     = (double)dataTable["VRAMFREQUENCY"];
            OSDSettingManager.Manager.CPUUSAGE          = (double)dataTable["CPUUSAGE"];
            OSDSettingManager.Manager.MEMORYUSAGE       = (double)dataTable["MEMORYUSAGE"];
        }      
        public void SetItemsVisibility(Visibility[] visibilityArray)
        {
            // The array is stored as received, and its length and order are not checked here.
            OSDSettingManager.Manager.ITEMVISIBLEARRAY  = visibilityArray;
        }
        public void SetBgOpacity(int opacity)
        {
            // Converts a percentage to a fraction, e.g. 75 becomes 0.75. The value is not clamped,
            // so 150 gives 1.5.
            OSDSettingManager.Manager.OPACITY           = opacity / 100.0;
        }
        public void SetReadingColor(string readingColorStr)
        {
            // BrushConverter accepts named colours such as Red and hex forms such as #AARRGGBB; an
            // unparsable string throws before anything is assigned. The same pattern is used for
            // the title and background colours.
            OSDSettingManager.Manager.READINGCOLOR      = (SolidColorBrush)new BrushConverter().ConvertFromString(readingColorStr);
        }
        public void SetTitleColor(string titleColorStr)
        {
            OSDSettingManager.Manager.TITLECOLOR        = (SolidColorBrush)new BrushConverter().ConvertFromString(titleColorStr);
        }
        public void SetBackgroundColor(string bgColorStr)
        {
            OSDSettingManager.Manager.BACKGROUNDCOLOR   = (SolidColorBrush)new BrushConverter().ConvertFromString(bgColorStr);
        }
        public void SetOSDPosition(string positionStr)
        {
            // Only the raw code is stored here. MainWindow.ReceiveNewPositionValue, which is
            // subscribed to the manager's ChangePosition event, moves the window.
            OSDSettingManager.Manager.POSITION          = positionStr;

            // LT and RT stack from the top, and LB and RB stack from the bottom. Any other value
            // falls back to Top, while POSITION still keeps the unrecognised string.
            switch (positionStr)
            {
                case "LT":
                case "RT":
                    OSDSettingManager.Manager.STACKVERTALIGN = VerticalAlignment.Top;
                    break;
                case "LB":
                case "RB":
                    OSDSettingManager.Manager.STACKVERTALIGN = VerticalAlignment.Bottom;
                    break;
                default:
                    OSDSettingManager.Manager.STACKVERTALIGN = VerticalAlignment.Top;
                    break;
            }

        }
        public void SetOSDPanelSize(string panelSizeStr)
        {
            // MainWindow.ReceiveNewPanelSizeValue, which is subscribed to ChangePanelSize, maps
            // Small, Medium and Large to ratios 1.0, 1.5 and 2.0, and maps any other string to
            // 1.0.
            OSDSettingManager.Manager.PANELSIZE         = panelSizeStr;
        }



        /// <summary>
        /// These setters store each reading's caption text without any check, so an empty string is
        /// kept as it is.
        /// </summary>
        public void SetOSDPanelTranGpuUsage(string tran_gpu_usage)
        {
            OSDSettingManager.Manager.STR_GPU_USAGE     = tran_gpu_usage;
        }
        public void SetOSDPanelTranGpuTmp(string tran_gpu_tmp)
        {
            OSDSettingManager.Manager.STR_GPU_TMP       = tran_gpu_tmp;
        }
        public void SetOSDPanelTranGpuVolt(string tran_gpu_volt)
        {
            OSDSettingManager.Manager.STR_GPU_VOLT      = tran_gpu_volt;
        }
        public void SetOSDPanelTranGpuClock(string tran_gpu_clock)
        {
            OSDSettingManager.Manager.STR_GPU_CLOCK     = tran_gpu_clock;
        }
        public void SetOSDPanelTranMemClock(string tran_mem_clock)
        {
            OSDSettingManager.Manager.STR_MEM_CLOCK     = tran_mem_clock;
        }
        public void SetOSDPanelTranCpuUsage(string tran_cpu_usage)
        {
            OSDSettingManager.Manager.STR_CPU_USAGE     = tran_cpu_usage;
        }
        public void SetOSDPanelTranMemUsage(string tran_mem_usage)
        {
            OSDSettingManager.Manager.STR_MEM_USAGE     = tran_mem_usage;
        }
        public void SetOSDTemperatureUnit(string temperatureUnitStr)
        {
            // The unit is stored as plain text only; TEMPERATURE is not converted here.
            OSDSettingManager.Manager.STR_TEMP_UNIT     = temperatureUnitStr;
        }
    }
}

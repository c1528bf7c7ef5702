/*
 * Sends on-screen display settings and readings to a separate OSD service over a local named pipe,
 * and keeps a ShowOSD flag in the current user's registry. One shared instance, created on first
 * use of Manager, owns the channel, and every service call through it is wrapped so that failures
 * never reach the caller. canShowOSD, set by EnableOSD, decides whether TriggerOSDVisibility also
 * asks the service to show the display after flipping the registry flag. When the channel faults,
 * it is aborted and a new one is built from the same factory.
 */
using System;
using System.Collections;
using System.ServiceModel;
using System.Windows;
using Microsoft.Win32;
using PredatorVGAOSD.OSD_WCF;
using Serilog;

namespace ZentaTia.Utilities
{
    public class OsdInfoSender
    {
        /// <summary>
        /// Backing field for Manager. Only the Manager getter assigns it here.
        /// </summary>
        public static OsdInfoSender _manager = null;
        static string serviceAddress = "net.pipe://localhost/PredatorVGAService";
        /// <summary>
        /// The binding uses no transport security. The same factory builds every replacement
        /// channel.
        /// </summary>
        ChannelFactory<IPredatorVGAService> factory = new ChannelFactory<IPredatorVGAService>(new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), new EndpointAddress(serviceAddress));
        IPredatorVGAService service;
        bool canShowOSD;

        /// <summary>
        /// The first read builds the instance and its channel, and later reads return the same
        /// object. The proxy is not opened here; it connects on its first call.
        /// </summary>
        public static OsdInfoSender Manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new OsdInfoSender();
                    _manager.InitService();
                }

                return _manager;
            }
        }

        void InitService()
        {

            service = factory.CreateChannel();
            // Stays false until EnableOSD(true), so TriggerOSDVisibility only flips the registry
            // value.
            canShowOSD = false;

            ((ICommunicationObject)service).Faulted += Channel_Faulted;
            ((ICommunicationObject)service).Closed += Channel_Closed;
            ((ICommunicationObject)service).Closing += Channel_Closing;
            ((ICommunicationObject)service).Opened += Channel_Opened;
            ((ICommunicationObject)service).Opening += Channel_Opening;
        }

        /// <summary>
        /// A faulted channel cannot be reused, so it is aborted and replaced by one that is
        /// recovered the same way, so the sender reaches an OSD program started later.
        /// </summary>
        void Channel_Faulted(object sender, EventArgs e)
        {
            Console.WriteLine("Faulted");
            ((ICommunicationObject)sender).Abort();
            // Only the Faulted handler is attached to the new channel, so the console messages for
            // opening, opened, closing and closed come from the first channel only.
            service = factory.CreateChannel();
            ((ICommunicationObject)service).Faulted += Channel_Faulted;
        }

        /// <summary>
        /// This handler and the three below only write the event name to the console.
        /// </summary>
        void Channel_Closed(object sender, EventArgs e)
        {
            Console.WriteLine("Closed");
        }

        void Channel_Closing(object sender, EventArgs e)
        {
            Console.WriteLine("Closing");
        }

        void Channel_Opened(object sender, EventArgs e)
        {
            Console.WriteLine("Opened");
        }

        void Channel_Opening(object sender, EventArgs e)
        {
            Console.WriteLine("Opening");
        }

        /// <summary>
        /// Flips the registry flag whatever the service's state. It then asks the service to show
        /// the display only if the last EnableOSD call passed true. A service error is swallowed,
        /// so the registry change stands even when the call fails.
        /// </summary>
        public void TriggerOSDVisibility()
        {
            reverseShowHideOSDKey();

            if (canShowOSD)
            {
                try
                {
                    service.ShowOSD();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Toggles ShowOSD. "0" becomes "1" and any other string becomes "0". A missing value gets
        /// "0", and so does a missing key, which is created first. Any exception, including one
        /// from a stored value that is not a string and so casts to null, is written to the console
        /// and the log.
        /// </summary>
        void reverseShowHideOSDKey()
        {
            try
            {
                string configPath = "Software\\Alririo\\ZentaTia";
                // The key is under HKEY_CURRENT_USER, so the flag is kept for each user. It is
                // opened writable because both branches may set the value.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(configPath, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key != null)
                    {
                        object value = key.GetValue("ShowOSD");
                        if (value != null)
                        {
                            if ((value as string).Equals("0"))
                            {
                                key.SetValue("ShowOSD", "1");
                                key.Close();
                            }
                            else
                            {
                                key.SetValue("ShowOSD", "0");
                                key.Close();
                            }
                        }
                        else
                        {
                            key.SetValue("ShowOSD", "0");
                            key.Close();
                        }
                    }
                    else
                    {
                        using (RegistryKey newKey = Registry.CurrentUser.CreateSubKey(configPath, true))
                        {
                            newKey.SetValue("ShowOSD", "0");
                            newKey.Close();
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                Log.Logger.Error("ReverseShowHideKey exception " + e.ToString());
            }
        }

        /// <summary>
        /// Writes the requested state, creating the key when it does not exist yet.
        /// </summary>
        public void forceSetShowHideOSDKey(bool show)
        {
            try
            {
                string path = "Software\\Alririo\\ZentaTia";
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key != null)
                    {
                        if (show)
                        {
                            key.SetValue("ShowOSD", "1");
                        }
                        else
                        {
                            key.SetValue("ShowOSD", "0");
                        }
                        key.Close();
                    }
                    else
                    {
                        using (RegistryKey newKey = Registry.CurrentUser.CreateSubKey(path, true))
                        {
                            newKey.SetValue("ShowOSD", show ? "1" : "0");
                            newKey.Close();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Unlike the toggle, a failure here goes only to the console, not to the log.
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Calls the service's Anyway variants. Neither canShowOSD nor the registry flag is checked
        /// or changed here, and errors are swallowed.
        /// </summary>
        public void forceShowHideOSD(bool show)
        {
            if (!show)
            {
                try
                {
                    service.HideOSDAnyway();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    service.ShowOSDAnyway();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The flag is stored before the call, so it changes even when the service cannot be
        /// reached. The service is told the same value.
        /// </summary>
        public void EnableOSD(Boolean enable)
        {
            canShowOSD = enable;
            try
            {
                service.SetOSDEnable(canShowOSD);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each Send method passes one value straight to the matching service call and swallows any
        /// failure, so the caller gets no sign that the OSD missed it.
        /// </summary>
        public void SendOSDTemperatureUnit(String unit)
        {
            try
            {
                service.SetOSDTemperatureUnit(unit);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The Hashtable is passed as it is; its keys and values are not checked here.
        /// </summary>
        public void SendOSDGraphicData(Hashtable dataTable)
        {
            try
            {
                service.SetGraphicData(dataTable);
            }
            catch (Exception)
            {
            }
        }

        public void SendOSDItemsVisibility(Visibility[] visibilityArray)
        {
            try
            {
                service.SetItemsVisibility(visibilityArray);
            }
            catch (Exception)
            {
            }
        }

        public void SendOSDBgOpacity(int opacity)
        {
            try
            {
                service.SetBgOpacity(opacity);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// From here on, failures are printed to the console, while the methods above drop them
        /// silently.
        /// </summary>
        public void SendOSDReadingColor(String readingColorStr)
        {
            try
            {
                service.SetReadingColor(readingColorStr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDTitleColor(String titleColorStr)
        {
            try
            {
                service.SetTitleColor(titleColorStr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDBackgroundColor(String bgColorStr)
        {
            try
            {
                service.SetBackgroundColor(bgColorStr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPosition(String positionStr)
        {
            try
            {
                service.SetOSDPosition(positionStr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPanelSize(String panelSizeStr)
        {
            try
            {
                service.SetOSDPanelSize(panelSizeStr);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Each PanelTran method forwards the string for one reading unchanged.
        /// </summary>
        public void SendOSDPanelTran_GPU_Usage(String tran_gpu_usage)
        {
            try
            {
                service.SetOSDPanelTranGpuUsage(tran_gpu_usage);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPanelTran_GPU_Tmp(String tran_gpu_tmp)
        {
            try
            {
                service.SetOSDPanelTranGpuTmp(tran_gpu_tmp);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPanelTran_GPU_Volt(String tran_gpu_volt)
        {
            try
            {
                service.SetOSDPanelTranGpuVolt(tran_gpu_volt);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPanelTran_GPU_Clock(String tran_gpu_clock)
        {
            try
            {
                service.SetOSDPanelTranGpuClock(tran_gpu_clock);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPanelTran_MEM_Clock(String tran_mem_clock)
        {
            try
            {
                service.SetOSDPanelTranMemClock(tran_mem_clock);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPanelTran_CPU_Usage(String tran_cpu_usage)
        {
            try
            {
                service.SetOSDPanelTranCpuUsage(tran_cpu_usage);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void SendOSDPanelTran_MEM_Usage(String tran_mem_usage)
        {
            try
            {
                service.SetOSDPanelTranMemUsage(tran_mem_usage);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}

/*
 * Brings the application up in a fixed order and takes it down again on exit. OnStartup starts
 * logging and loads the settings, then sets the translation culture. It loads the cards and both
 * profile managers, starts the background host and hooks power and thread-message events, and only
 * then shows the main window. The OSD hotkey is registered to this thread rather than to a window,
 * so WM_HOTKEY reaches OnThreadMessage through ComponentDispatcher and toggles the OSD. OnExit
 * unhooks power events, closes the lighting page when cards exist, saves the settings, then stops
 * and disposes the host.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using ZentaTia.i18n;
using ZentaTia.Models;
using ZentaTia.Service;
using ZentaTia.Utilities;
using ZentaTia.ViewModel;
using ZentaTia.Views;

namespace ZentaTia
{
    /// <summary>
    /// Start: settings, translation, cards, profiles and the background host come up before the
    /// main window; on exit the settings are saved and the host stopped.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Message id Windows posts when a registered hotkey is pressed; OnThreadMessage also
        /// checks the id in wParam.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;
        /// <summary>
        /// The one id this class uses for both RegisterHotKey and UnregisterHotKey, so
        /// re-registering replaces the earlier hotkey.
        /// </summary>
        private const int HotkeyId = 1;

        [DllImport("user32.dll")]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll")]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        /// <summary>
        /// Kept with its concrete type so OnExit can reach LightingPage without casting
        /// Application.MainWindow.
        /// </summary>
        private MainWindow _mainWindow;

        private void OnStartup(object sender, StartupEventArgs e)
        {
            // Logging comes first so every later startup step can write to the log file.
            PredatorVGAUtil.Logger.Init("PredatorBifrost");
            // Must run before anything reads AppConfigModel.GlobalSettings, such as LCID and
            // StartUpWith below.
            AppSettingsTool.Manager.LoadAppSettings();

            TranslationSource.Instance.AddResourceManager(Strings.ResourceManager);
            // An empty LCID leaves the translation source on its default culture.
            if (!string.IsNullOrEmpty(AppConfigModel.GlobalSettings.AppSettings.LCID))
            {
                TranslationSource.Instance.CurrentCulture = new CultureInfo(AppConfigModel.GlobalSettings.AppSettings.LCID);
            }

            GlobalManager.SetAlignment();
            // Cards must be loaded before the main window is built, because its constructor fills
            // the card list from DisplayCardModel.DisplayCards.
            DisplayCardModel.LoadDisplayCards();
            GlobalManager.ProfileManager.init();
            GlobalManager.LightingProfileManager.init();

            // Stored statically so pages can resolve SystemUsageService from the running host.
            ServiceProvider.Host = new HostBuilder()
                .ConfigureServices(services =>
                {
                    services.AddSingleton<SystemUsageService>();
                    // The factory returns the registered singleton, so the instance the host runs
                    // is the same one that pages resolve.
                    services.AddHostedService(provider => provider.GetRequiredService<SystemUsageService>());
                })
                .Build();
            // Start blocks until the hosted services have started.
            ServiceProvider.Host.Start();

            // A static event, so it is unhooked in OnExit.
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            // Sees this thread's messages before dispatch, including windowless thread messages
            // such as the hotkey registered with IntPtr.Zero.
            ComponentDispatcher.ThreadPreprocessMessage += OnThreadMessage;

            MainWindow = _mainWindow = new MainWindow { DataContext = MainWindowViewModel.Instance };
            // The state is set before Show so the window opens minimized.
            if (AppConfigModel.GlobalSettings.AppSettings.StartUpWith == StartUpBehavior.Minimized)
            {
                MainWindow.WindowState = WindowState.Minimized;
            }
            MainWindow.Show();

            if (DisplayCardModel.DisplayCards.Count == 0)
            {
                // A modal warning over the shown window; startup finishes once it closes.
                new DialogService(typeof(WarnWindow)).OpenDialog(new WarnWindowViewModel(Strings.WARN_NODETECTED), MainWindow);
            }
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Only Suspend and Resume are forwarded; other power modes are ignored.
            if (e.Mode == PowerModes.Suspend)
            {
                DisplayCardModel.PowerSuspend();
            }
            else if (e.Mode == PowerModes.Resume)
            {
                DisplayCardModel.PowerResume();
            }
        }

        /// <summary>
        /// Registers the system-wide OSD hotkey stored in the OSD settings as "modifier,key"
        /// (Windows virtual-key codes: 17 Ctrl, 164 Alt, 160 Shift), replacing the previous one.
        /// It belongs to this thread, whose message loop hands it to OnThreadMessage.
        /// </summary>
        public void SetupHotkeyCombination()
        {
            // Expects "modifier,key" in decimal; for example "164,79" gives MOD_ALT with virtual
            // key 79.
            string[] hotkey = AppConfigModel.GlobalSettings.OSDSettings.Hotkey.Split(',');
            uint modifier;
            // Any first part other than "164" or "160", including "17", selects Ctrl.
            switch (hotkey[0])
            {
                case "164":
                    modifier = 0x0001; // MOD_ALT
                    break;
                case "160":
                    modifier = 0x0004; // MOD_SHIFT
                    break;
                default:
                    modifier = 0x0002; // MOD_CONTROL
                    break;
            }
            // Clears the previous registration with the same id; the return value is ignored, so
            // there being nothing to clear does no harm.
            UnregisterHotKey(IntPtr.Zero, HotkeyId);
            // With a zero window handle the hotkey belongs to the calling thread, so this must run
            // on the UI thread whose loop feeds OnThreadMessage.
            RegisterHotKey(IntPtr.Zero, HotkeyId, modifier, uint.Parse(hotkey[1]));
        }

        private void OnThreadMessage(ref MSG msg, ref bool handled)
        {
            if (msg.message == WM_HOTKEY && (int)msg.wParam == HotkeyId)
            {
                OsdInfoSender.Manager.TriggerOSDVisibility();
                // Marks the message as consumed so it is not dispatched further.
                handled = true;
            }
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            // Mirrors the startup check: the lighting page is closed only when a card was found.
            if (DisplayCardModel.DisplayCards.Count > 0)
            {
                _mainWindow.LightingPage.Close();
            }
            AppSettingsTool.Manager.SaveAppSettings();
            // Waits for the hosted services to stop before the host is disposed and the process
            // exits.
            ServiceProvider.Host.StopAsync().Wait();
            ServiceProvider.Host.Dispose();
        }
    }
}

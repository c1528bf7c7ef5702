using System.Globalization;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Win32;
using ZentaTia.i18n;
using ZentaTia.Models;
using ZentaTia.Service;
using ZentaTia.Utilities;
using ZentaTia.ViewModel;

namespace ZentaTia
{
    /// <summary>
    /// Start: settings, translation, cards, profiles and the background host come up before the
    /// main window; on exit the settings are saved and the host stopped.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            PredatorVGAUtil.Logger.Init("PredatorBifrost");
            AppSettingsTool.Manager.LoadAppSettings();

            TranslationSource.Instance.AddResourceManager(Strings.ResourceManager);
            if (!string.IsNullOrEmpty(AppConfigModel.GlobalSettings.AppSettings.LCID))
            {
                TranslationSource.Instance.CurrentCulture = new CultureInfo(AppConfigModel.GlobalSettings.AppSettings.LCID);
            }

            GlobalManager.SetAlignment();
            DisplayCardModel.LoadDisplayCards();
            GlobalManager.ProfileManager.init();
            GlobalManager.LightingProfileManager.init();

            ServiceProvider.Host = new HostBuilder()
                .ConfigureServices(services =>
                {
                    services.AddSingleton<SystemUsageService>();
                    services.AddHostedService(provider => provider.GetRequiredService<SystemUsageService>());
                })
                .Build();
            ServiceProvider.Host.Start();

            SystemEvents.PowerModeChanged += OnPowerModeChanged;

            MainWindow = new MainWindow { DataContext = MainWindowViewModel.Instance };
            MainWindow.Show();
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
            {
                DisplayCardModel.PowerSuspend();
            }
            else if (e.Mode == PowerModes.Resume)
            {
                DisplayCardModel.PowerResume();
            }
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            SystemEvents.PowerModeChanged -= OnPowerModeChanged;
            if (DisplayCardModel.DisplayCards.Count > 0)
            {
                ((MainWindow)MainWindow).LightingPage.Close();
            }
            AppSettingsTool.Manager.SaveAppSettings();
            ServiceProvider.Host.StopAsync().Wait();
            ServiceProvider.Host.Dispose();
        }
    }
}

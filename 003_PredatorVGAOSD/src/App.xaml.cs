using System.Windows;

namespace PredatorVGAOSD
{
    /// <summary>
    /// Starts the overlay: StartupUri opens MainWindow, which hosts the WCF service.
    /// </summary>
    public partial class App : Application
    {
    }
}

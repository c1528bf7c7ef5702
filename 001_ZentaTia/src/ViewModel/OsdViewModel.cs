/*
 * Backs an on-screen display panel: a one-second dispatcher timer keeps a formatted clock string
 * current, and an eight-slot visibility array decides which information items the panel shows. The
 * array is rebuilt from the InformationsInPanel flags in the global settings at construction and
 * whenever updateCBOptions is called again.
 */
namespace ZentaTia.ViewModel
{
    #region "Using"

    using System;
    using System.Windows;
    using System.Windows.Threading;
    using ZentaTia.Utilities;
    using ZentaTia.Models;

    #endregion

    public class OsdViewModel : ViewModelBase
    {
        #region Members

        #region Private

        private DispatcherTimer Timer = new DispatcherTimer();

        private Visibility[] _CBOPTIONS = new Visibility[8];

        #endregion

        #region Public

        /// <summary>
        /// Set when the view model is built, so the clock text exists before the first tick.
        /// </summary>
        public string _systemTime = DateTime.Now.ToString("h:mm:ss tt");

        #endregion
        #endregion

        public OsdViewModel()
        {
            this.updateCBOptions();

            // Timer
            Timer.Tick += new EventHandler(Timer_Tick);
            // Ticks every second on the dispatcher of the creating thread, so Timer_Tick can set
            // the bound property directly.
            Timer.Interval = new TimeSpan(0, 0, 1);
            Timer.Start();
        }

        public string projectName => System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;


        public AppSettingsViewModel vgaInfo => AppSettingsViewModel.Instance;
        public HomeViewModel homeViewModelInstance => HomeViewModel.Instance;

        public Visibility[] CBOPTIONS
        {
            get
            {
                return _CBOPTIONS;
            }
            set
            {
                if (_CBOPTIONS != value)
                {
                    _CBOPTIONS = value;
                    OnPropertyChanged("CBOPTIONS");
                }
            }
        }

        public string SYSTEMTIME
        {
            get
            {
                return _systemTime;
            }
            set
            {
                if (_systemTime != value)
                {
                    _systemTime = value;
                    OnPropertyChanged("SYSTEMTIME");
                }
            }
        }

        public void updateCBOptions()
        {
            Visibility[] TEMP = new Visibility[8];
            try
            {
                int options = (int)AppSettingsTool.Manager.GlobalSettings.OSDSettings.InformationsInPanel;
                int cnt = 8;
                for (int i = 0; i < 8; i++)
                {
                    // Bit i of the flags goes to slot 7 - i, so the lowest bit controls the last
                    // slot: flags 5 (binary 101) make slots 7 and 5 Visible and the rest
                    // Collapsed; higher bits are ignored.
                    TEMP[cnt - 1 - i] = ((options >> i) % 2) > 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                // TEMP is always a new array, so the reference check in the setter passes and
                // bindings are notified.
                CBOPTIONS = TEMP;
            }
            catch
            {
                // If reading the settings throws, TEMP is still all Visible, the zero value of the
                // enum, so every item shows.
                CBOPTIONS = TEMP;
            }
        }

        private void Timer_Tick(Object sender, EventArgs e)
        {
            SYSTEMTIME = DateTime.Now.ToString("h:mm:ss tt");
        }
    }
}

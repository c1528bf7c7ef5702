/*
 * Shows live line charts of CPU and graphics-card readings and keeps their titles and check boxes
 * in step with language and temperature-unit settings. The first call to SelectedDisplayCard
 * builds eight charts for every card in DisplayCardModel.DisplayCards, shows only those of the
 * chosen card, and records that the page is initialized; later calls only switch which card's
 * charts are visible. GPUInfoListener runs on each SystemUsageService update, reads fresh
 * readings, and pushes one sample into every chart on the UI thread. LangChanged and
 * SettingChanged rewrite chart titles and check box labels from TranslationSource. GroupLineCharts
 * and CheckBoxes on the view model are the lists that all handlers share.
 */
#pragma warning disable 1591

using System;
using System.Linq;

namespace ZentaTia.Views {
    
    
    /// <summary>
    /// MonitoringPage
    /// </summary>
    public partial class MonitoringPage : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Dispatcher captured in the constructor; GPUInfoListener queues its chart updates through
        /// it.
        /// </summary>
        private System.Windows.Threading.Dispatcher uiDispatcher;
        private ZentaTia.Service.SystemUsageService systemUsageService;
        private ZentaTia.ViewModel.PerformanceViewModel model;
        /// <summary>
        /// Starts at the enum's default value and is set to Initialize once InitializeDisplayCard
        /// has built the charts; SelectedDisplayCard switches on it.
        /// </summary>
        private MonitoringPageStatus status;
        /// <summary>
        /// Holds every chart built by InitializeLineCharts, eight per display card. GroupLineCharts
        /// holds the same chart instances in a separate list.
        /// </summary>
        private System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart> _modelList = new System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart>();
        /// <summary>
        /// Fixed width, in device-independent units, given to every chart built in
        /// InitializeLineCharts.
        /// </summary>
        private int chartWidth = 500;
        /// <summary>
        /// Prefix for translation keys, so a lookup reads for example
        /// "ZentaTia.i18n.Strings.MONITORING_CPUUSAGE".
        /// </summary>
        private string Pi18nString = "ZentaTia.i18n.Strings";
        /// <summary>
        /// Unit currently shown in temperature titles. SettingChanged compares the setting against
        /// it to skip notifications that change nothing.
        /// </summary>
        private ZentaTia.Models.Temperature_Scale _temperatureUnit = ZentaTia.ViewModel.AppSettingsViewModel.Instance.TemperatureUint;
        public MonitoringPage() {
            this.InitializeComponent();
            // The model must exist before any chart is built, because InitializeLineCharts copies
            // model.CloseAfterCommand into each chart.
            this.model = new ZentaTia.ViewModel.PerformanceViewModel();
            this.DataContext = this.model;
            // GetRequiredService throws if no SystemUsageService is registered with the host, so
            // the page cannot be constructed without one.
            this.systemUsageService = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<ZentaTia.Service.SystemUsageService>(ServiceProvider.Host.Services);
            this.systemUsageService.GPUInformationHandler += GPUInfoListener;
            // This is the dispatcher of the thread constructing the page. GPUInfoListener relies
            // on it to reach the UI thread.
            uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
            // Reacts to any property change on the translation source. LangChanged does not filter
            // by property name.
            ZentaTia.i18n.TranslationSource.Instance.PropertyChanged += LangChanged;
            ZentaTia.ViewModel.AppSettingsViewModel.Instance.PropertyChanged += SettingChanged;
        }
        /// <summary>
        /// Handles a change of the temperature-unit setting. Only temperature charts and the
        /// temperature check box are touched, and only when the new unit differs from
        /// _temperatureUnit.
        /// </summary>
        private void SettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Other settings properties fall through with no effect.
            if (e.PropertyName == "TemperatureUint") {
                if (ZentaTia.ViewModel.AppSettingsViewModel.Instance.TemperatureUint != _temperatureUnit) {
                    foreach (ZentaTia.Control.MonitoringLineChart item in model.GroupLineCharts) {
                        if (item.DeviceType == ZentaTia.Models.DeviceType.Temperature) {
                            // Runs over charts of every card, not just the visible one, so hidden
                            // cards keep correct titles for when they are shown again.
                            item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUTEMPERATURE"]
                                + (ZentaTia.ViewModel.AppSettingsViewModel.Instance.TemperatureUint == ZentaTia.Models.Temperature_Scale.Celsius ? " °C" : " °F"));
                            // The argument is computed from the previous unit, because
                            // _temperatureUnit is only overwritten at the end of this block.
                            item.ChangeTemperatureUnit(_temperatureUnit == ZentaTia.Models.Temperature_Scale.Celsius);
                        }
                    }
                    // 修改checkbox名稱
                    foreach (System.Windows.Controls.CheckBox item in model.CheckBoxes) {
                        // Each check box's Name must be a DeviceType member name; Enum.Parse
                        // throws for any other name.
                        if ((ZentaTia.Models.DeviceType)System.Enum.Parse(typeof(ZentaTia.Models.DeviceType), item.Name) == ZentaTia.Models.DeviceType.Temperature) {
                            item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUTEMPERATURE"]
                                + (ZentaTia.ViewModel.AppSettingsViewModel.Instance.TemperatureUint == ZentaTia.Models.Temperature_Scale.Celsius ? " °C" : " °F");
                        }
                    }
                    // Caching the new unit last keeps the comparisons above working on the old
                    // value and stops a repeated notification from doing the work again.
                    _temperatureUnit = ZentaTia.ViewModel.AppSettingsViewModel.Instance.TemperatureUint;
                }
            }
        }
        /// <summary>
        /// Rebuilds every chart title and check box label from the current language. The
        /// temperature entries also get the unit suffix from the live setting, so a language change
        /// never drops " °C" or " °F".
        /// </summary>
        void LangChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            foreach (ZentaTia.Control.MonitoringLineChart item in model.GroupLineCharts) {
                // A DeviceType with no case here keeps its old title.
                switch (item.DeviceType) {
                    case ZentaTia.Models.DeviceType.CPUUsage: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_CPUUSAGE"]); break;
                    case ZentaTia.Models.DeviceType.GPUUsage: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUUSAGE"]); break;
                    case ZentaTia.Models.DeviceType.MemClock: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_MEMORYCLOCK"]); break;
                    case ZentaTia.Models.DeviceType.GPUClock: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUCLOCK"]); break;
                    case ZentaTia.Models.DeviceType.Temperature: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUTEMPERATURE"] +
                        (ZentaTia.ViewModel.AppSettingsViewModel.Instance.TemperatureUint == ZentaTia.Models.Temperature_Scale.Celsius ? " °C" : " °F")); break;
                    case ZentaTia.Models.DeviceType.GPUVoltage: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUVOLTAGE"]); break;
                    case ZentaTia.Models.DeviceType.FanSpeed: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUFANSPEED"]); break;
                    case ZentaTia.Models.DeviceType.MemUsage: item.ChangeTitle(ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_MEMORYUSAGE"]); break;
                }
            }
            // 修改checkbox名稱
            foreach (System.Windows.Controls.CheckBox item in model.CheckBoxes) {
                switch ((ZentaTia.Models.DeviceType)System.Enum.Parse(typeof(ZentaTia.Models.DeviceType), item.Name)) {
                    case ZentaTia.Models.DeviceType.CPUUsage: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_CPUUSAGE"]; break;
                    case ZentaTia.Models.DeviceType.GPUUsage: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUUSAGE"]; break;
                    case ZentaTia.Models.DeviceType.MemClock: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_MEMORYCLOCK"]; break;
                    case ZentaTia.Models.DeviceType.GPUClock: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUCLOCK"]; break;
                    case ZentaTia.Models.DeviceType.Temperature: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUTEMPERATURE"] +
                        (ZentaTia.ViewModel.AppSettingsViewModel.Instance.TemperatureUint == ZentaTia.Models.Temperature_Scale.Celsius ? " °C" : " °F"); break;
                    case ZentaTia.Models.DeviceType.GPUVoltage: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUVOLTAGE"]; break;
                    case ZentaTia.Models.DeviceType.FanSpeed: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUFANSPEED"]; break;
                    case ZentaTia.Models.DeviceType.MemUsage: item.Content = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_MEMORYUSAGE"]; break;
                }
            }
            // Clears the selection summary text so it is rebuilt in the new language rather than
            // showing labels from the old one.
            model.SelectContent = string.Empty;
        }
        /// <summary>
        /// One-time build of the chart area. It creates charts for every card, wraps them in
        /// GroupLineCharts, applies shared chart settings, builds check boxes only for the selected
        /// card, and adds each chart to ChartListBox in list order.
        /// </summary>
        private void InitializeDisplayCard(string strVGAName) {
            var displayCards = ZentaTia.Models.DisplayCardModel.DisplayCards;
            // First throws InvalidOperationException when no card's Description equals strVGAName.
            var selectedCard = ZentaTia.Models.DisplayCardModel.DisplayCards.Where(d => d.Description == strVGAName).First();
            // Visibility by card is already applied inside InitializeLineCharts, before
            // SettingAllLineChart and the check box setup below run.
            _modelList = InitializeLineCharts(strVGAName, displayCards);
            model.GroupLineCharts = SetupMonitoringLineCharts(_modelList.ToArray());
            ZentaTia.Control.MonitoringLineChart.SettingAllLineChart(model.GroupLineCharts);
            // Check boxes cover only the selected card's charts, so with eight charts per card
            // there are eight boxes whatever the number of cards.
            model.CheckBoxes = model.SetupCheckBoxes(model.GroupLineCharts.Where(i => i.DeviceID == selectedCard.DeviceID).ToList());
            // The saved choice may hide every chart, which the "no charts" text then tells.
            model.IsChartAllHidden(model.GroupLineCharts);

            // Charts of every card are added to the panel. Collapsed ones take no space, so
            // switching cards only changes Visibility and never rebuilds the panel.
            foreach (ZentaTia.Control.MonitoringLineChart item in model.GroupLineCharts) {
                this.ChartListBox.Children.Add(item);
            }
            // From here on SelectedDisplayCard no longer rebuilds charts.
            status = MonitoringPageStatus.Initialize;
        }
        /// <summary>
        /// 初始化圖表並依照顯卡設定數值
        /// </summary>
        /// <param name="strVGAName">現在選到的顯卡名稱</param>
        /// <param name="displayCards">顯卡清單</param>
        /// <returns></returns>
        private System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart> InitializeLineCharts(string strVGAName, System.Collections.Generic.List<ZentaTia.Models.DisplayCardModel> displayCards) {
            // For N cards the result holds 8 × N charts, grouped per card in the order CPU usage,
            // GPU clock, memory clock, temperature, voltage, fan speed, GPU usage, memory usage.
            // For example, two cards give sixteen entries.
            System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart> list = new System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart>();
            foreach (ZentaTia.Models.DisplayCardModel displayCard in displayCards) {
                ZentaTia.Control.MonitoringLineChart cpuUsage = new ZentaTia.Control.MonitoringLineChart();
                ZentaTia.Control.MonitoringLineChart gpuUsage = new ZentaTia.Control.MonitoringLineChart();
                ZentaTia.Control.MonitoringLineChart memoryClock = new ZentaTia.Control.MonitoringLineChart();
                ZentaTia.Control.MonitoringLineChart gpuClock = new ZentaTia.Control.MonitoringLineChart();
                ZentaTia.Control.MonitoringLineChart gpuTemperature = new ZentaTia.Control.MonitoringLineChart();
                ZentaTia.Control.MonitoringLineChart gpuVoltage = new ZentaTia.Control.MonitoringLineChart();
                ZentaTia.Control.MonitoringLineChart gpuFanSpeed = new ZentaTia.Control.MonitoringLineChart();
                ZentaTia.Control.MonitoringLineChart MemUsage = new ZentaTia.Control.MonitoringLineChart();

                // Every chart shares the view model's CloseAfterCommand.
                cpuUsage.CloseCommand = model.CloseAfterCommand;
                gpuUsage.CloseCommand = model.CloseAfterCommand;
                memoryClock.CloseCommand = model.CloseAfterCommand;
                gpuClock.CloseCommand = model.CloseAfterCommand;
                gpuTemperature.CloseCommand = model.CloseAfterCommand;
                gpuVoltage.CloseCommand = model.CloseAfterCommand;
                gpuFanSpeed.CloseCommand = model.CloseAfterCommand;
                MemUsage.CloseCommand = model.CloseAfterCommand;

                // DeviceID ties each chart to its card. ChangeCardToVisibility and the check box
                // setup filter on it.
                cpuUsage.DeviceID = displayCard.DeviceID;
                gpuUsage.DeviceID = displayCard.DeviceID;
                memoryClock.DeviceID = displayCard.DeviceID;
                gpuClock.DeviceID = displayCard.DeviceID;
                gpuTemperature.DeviceID = displayCard.DeviceID;
                gpuVoltage.DeviceID = displayCard.DeviceID;
                gpuFanSpeed.DeviceID = displayCard.DeviceID;
                MemUsage.DeviceID = displayCard.DeviceID;

                // These limits are the denominators for the percentages pushed in
                // GPUInfoListener. The usage charts get no MaxLimit because their percentage is
                // computed against 100.
                memoryClock.MaxLimit = (float)displayCard.VRAMFreqMax;
                gpuClock.MaxLimit = (float)displayCard.GPUFreqMax;
                gpuTemperature.MaxLimit = (float)displayCard.TemperatureMax;
                gpuVoltage.MaxLimit = (float)displayCard.GPUVoltageMax;
                // Fan speed gets a fixed ceiling of 4000 rather than a per-card value.
                gpuFanSpeed.MaxLimit = 4000;

                cpuUsage.DeviceType = ZentaTia.Models.DeviceType.CPUUsage;
                gpuUsage.DeviceType = ZentaTia.Models.DeviceType.GPUUsage;
                memoryClock.DeviceType = ZentaTia.Models.DeviceType.MemClock;
                gpuClock.DeviceType = ZentaTia.Models.DeviceType.GPUClock;
                gpuTemperature.DeviceType = ZentaTia.Models.DeviceType.Temperature;
                gpuVoltage.DeviceType = ZentaTia.Models.DeviceType.GPUVoltage;
                gpuFanSpeed.DeviceType = ZentaTia.Models.DeviceType.FanSpeed;
                MemUsage.DeviceType = ZentaTia.Models.DeviceType.MemUsage;

                gpuUsage.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUUSAGE"];
                cpuUsage.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_CPUUSAGE"];
                memoryClock.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_MEMORYCLOCK"];
                gpuClock.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUCLOCK"];
                gpuTemperature.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUTEMPERATURE"] +
                    (_temperatureUnit == ZentaTia.Models.Temperature_Scale.Celsius ? " °C" : " °F");
                gpuVoltage.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUVOLTAGE"];
                gpuFanSpeed.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_GPUFANSPEED"];
                MemUsage.Title = ZentaTia.i18n.TranslationSource.Instance[Pi18nString + ".MONITORING_MEMORYUSAGE"];

                gpuUsage.Width = chartWidth;
                cpuUsage.Width = chartWidth;
                memoryClock.Width = chartWidth;
                gpuClock.Width = chartWidth;
                gpuTemperature.Width = chartWidth;
                gpuVoltage.Width = chartWidth;
                gpuFanSpeed.Width = chartWidth;
                MemUsage.Width = chartWidth;

                // Insertion order differs from creation order and sets the order in which charts
                // appear in ChartListBox.
                list.Add(cpuUsage);
                list.Add(gpuClock);
                list.Add(memoryClock);
                list.Add(gpuTemperature);
                list.Add(gpuVoltage);
                list.Add(gpuFanSpeed);
                list.Add(gpuUsage);
                list.Add(MemUsage);

                // 初始化時目前溫度的單位
                gpuTemperature.ChangeTemperatureUnit(_temperatureUnit == ZentaTia.Models.Temperature_Scale.Fahrenheit);
            }
            // Hides the other cards' charts before the list is returned, so nothing from an
            // unselected card is ever shown.
            ChangeCardToVisibility(strVGAName, list);
            return list;
        }
        /// <summary>
        /// Shows the charts whose DeviceID matches the card named strVGAName and collapses all
        /// others. It throws through First when no card has that Description.
        /// </summary>
        private void ChangeCardToVisibility(string strVGAName, System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart> modelList) {
            var selectedCard = ZentaTia.Models.DisplayCardModel.DisplayCards.Where(d => d.Description == strVGAName).First();
            foreach (ZentaTia.Control.MonitoringLineChart item in modelList) {
                if (item.DeviceID != selectedCard.DeviceID) {
                    item.Visibility = System.Windows.Visibility.Collapsed;
                } else {
                    item.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 當下拉式選單選定時
        /// </summary>
        /// <param name="strVGAName">VGA卡名稱</param>
        public void SelectedDisplayCard(string strVGAName) {
            // 設置當前的VGA卡名稱
            model.VGAName = strVGAName;
            // Any status other than the two handled here only records the name.
            switch (status) {
                case MonitoringPageStatus.Unselect:
                    InitializeDisplayCard(model.VGAName);
                    break;
                case MonitoringPageStatus.Initialize:
                    // After the first build, switching cards only changes visibility and keeps the
                    // charts' collected history.
                    ChangeCardToVisibility(model.VGAName, model.GroupLineCharts);
                    break;
            }
        }

        /// <summary>
        /// 添加所有的折線圖對象到列表中
        /// </summary>
        /// <param name="charts">折線圖模型陣列</param>
        /// <returns>圖表列表</returns>
        private System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart> SetupMonitoringLineCharts(params ZentaTia.Control.MonitoringLineChart[] charts) {
            System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart> list = new System.Collections.Generic.List<ZentaTia.Control.MonitoringLineChart>();
            foreach (ZentaTia.Control.MonitoringLineChart chart in charts) {
                list.Add(chart);
            }
            return list;
        }

        /// <summary>
        /// Called by SystemUsageService, possibly off the UI thread. The work is queued to the UI
        /// dispatcher, so the call returns at once and the chart updates run later in queue order.
        /// </summary>
        public void GPUInfoListener(object sender, ZentaTia.Models.GPUInformationModel e) {
            uiDispatcher.BeginInvoke(new System.Action(() => {
                try {
                    // Replaces the event's argument with freshly read values, so the readings
                    // pushed come from this call and not from the sender.
                    ZentaTia.Models.DisplayCardModel.GetCurrentVGAInformation(out e);
                    // Charts of hidden cards also receive samples. Each call pushes one sample per
                    // chart as a rounded percentage plus a displayed value.
                    foreach (ZentaTia.Control.MonitoringLineChart item in model.GroupLineCharts) {
                        switch (item.DeviceType) {
                            case ZentaTia.Models.DeviceType.CPUUsage:
                                // Usage readings are already percentages, so dividing by 100 and
                                // multiplying by 100 leaves the value unchanged apart from
                                // rounding. For example, 37.46 becomes 37.5 for the percentage and
                                // 37 for the value.
                                double CPUUsagePercentage = Math.Round((e.CPUUSAGE / 100d) * 100d, 1);
                                double CPUUsageValue = Math.Round(e.CPUUSAGE, 0);
                                item.PushData((float)CPUUsagePercentage, (float)CPUUsageValue, 0f);
                                break;
                            case ZentaTia.Models.DeviceType.GPUUsage:
                                double GPUUsagePercentage = Math.Round((e.GPUUSAGE / 100d) * 100d, 1);
                                double GPUUsageValue = Math.Round(e.GPUUSAGE, 0);
                                item.PushData((float)GPUUsagePercentage, (float)GPUUsageValue, 0f);
                                break;
                            case ZentaTia.Models.DeviceType.MemClock:
                                // Percentage of the card's maximum. For example, 875 against a
                                // MaxLimit of 1750 gives 50.0. A MaxLimit of 0 produces an
                                // infinite or NaN percentage rather than an exception, because the
                                // divisor is a float.
                                double VRAMFREQUENCYPercentage = Math.Round((e.VRAMFREQUENCY / item.MaxLimit) * 100, 1);
                                double VRAMFREQUENCYValue = Math.Round(e.VRAMFREQUENCY, 0);
                                item.PushData((float)VRAMFREQUENCYPercentage, (float)VRAMFREQUENCYValue, 0f);
                                break;
                            case ZentaTia.Models.DeviceType.GPUClock:
                                double GPUFREQUENCYPercentage = Math.Round((e.GPUFREQUENCY / item.MaxLimit) * 100, 1);
                                double GPUFREQUENCYValue = Math.Round(e.GPUFREQUENCY, 0);
                                item.PushData((float)GPUFREQUENCYPercentage, (float)GPUFREQUENCYValue, 0f);
                                break;
                            case ZentaTia.Models.DeviceType.Temperature:
                                double TEMPERATUREPercentage = Math.Round((e.TEMPERATURE / item.MaxLimit) * 100, 1);
                                double TEMPERATUREValue = Math.Round(e.TEMPERATURE, 0);
                                item.PushData((float)TEMPERATUREPercentage, (float)TEMPERATUREValue, 0f);
                                break;
                            case ZentaTia.Models.DeviceType.GPUVoltage:
                                double GPUVOLTAGEPercentage = Math.Round((e.GPUVOLTAGE / item.MaxLimit) * 100, 1);
                                // The value is the reading times 1000 with no rounding. For
                                // example, 0.85 is shown as 850, while its percentage is computed
                                // from the raw reading against MaxLimit.
                                double GPUVOLTAGEValue = e.GPUVOLTAGE * 1000;
                                item.PushData((float)GPUVOLTAGEPercentage, (float)GPUVOLTAGEValue, 0f);
                                break;
                            case ZentaTia.Models.DeviceType.FanSpeed:
                                // Uses the fixed 4000 ceiling. For example, 1500 gives 37.5.
                                double FANSPEEDPercentage = Math.Round((e.FANSPEED / item.MaxLimit) * 100, 1);
                                double FANSPEEDValue = Math.Round(e.FANSPEED, 0);
                                item.PushData((float)FANSPEEDPercentage, (float)FANSPEEDValue, 0f);
                                break;
                            case ZentaTia.Models.DeviceType.MemUsage:
                                double MEMORYUSAGEPercentage = Math.Round((e.MEMORYUSAGE / 100d) * 100d, 1);
                                double MEMORYUSAGEValue = Math.Round(e.MEMORYUSAGE, 0);
                                item.PushData((float)MEMORYUSAGEPercentage, (float)MEMORYUSAGEValue, 0f);
                                break;
                        }
                    }
                } catch (System.Exception ex) {
                    Console.WriteLine(ex.ToString());
                }
            }));
        }
        // 這個event是為了讓檢查選單能正確打開
        // 掛在combobox header上，使它能夠觸發下拉式選單
        public void ComboBox_PreviewMouseLeftButtonDown(object sender, System.Windows.RoutedEventArgs e) {
            // A null result means the template has no part with that name, and the click is left
            // alone.
            var textBox = ComboBoxCheckBoxList.Template.FindName("PART_EditableTextBox", ComboBoxCheckBoxList) as System.Windows.Controls.TextBox;
            if(textBox != null) {
                var hit = System.Windows.Media.VisualTreeHelper.HitTest(textBox, ((System.Windows.Input.MouseButtonEventArgs)(e)).GetPosition(textBox));
                // Toggles the drop-down only when the click point hits inside the editable text
                // box, so clicking the header both opens and closes it.
                if(hit != null) ComboBoxCheckBoxList.IsDropDownOpen = !ComboBoxCheckBoxList.IsDropDownOpen;
            }
        }
    }
}

#pragma warning restore 1591

/*
 * Keeps the monitoring page's chart selection. SetupCheckBoxes builds one check box per line chart
 * from the saved CheckList flags, CheckedChanged shows or collapses the matching chart and writes
 * the choice back to the global settings, and IsChartAllHidden shows a placeholder text when no
 * chart in GroupLineCharts is visible. CloseAfterAction unchecks the box of a chart closed from
 * its own control. VGAName and GroupLineCharts must be set before a box is toggled, since
 * CheckedChanged looks both up.
 */
using ZentaTia.Commands;
using ZentaTia.Control;
using ZentaTia.i18n;
using ZentaTia.Models;
using ZentaTia.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZentaTia.ViewModel
{
    public class PerformanceViewModel : ViewModelBase
    {
        public string VGAName { get; set; }
        /// <summary>
        /// Searched by CheckedChanged and IsChartAllHidden; charts here need DeviceType and
        /// DeviceID set to be found.
        /// </summary>
        public List<MonitoringLineChart> GroupLineCharts = new List<MonitoringLineChart>();

        /// <summary>
        /// Starts Hidden, so the placeholder stays away until IsChartAllHidden runs.
        /// </summary>
        Visibility _noneChartsText = Visibility.Hidden;

        List<CheckBox> _checkboxes = new List<CheckBox>();

        /// <summary>
        /// Loaded once in the culture current at construction; the SelectContent setter reloads it.
        /// </summary>
        string _selectContent = Strings.ResourceManager.GetString("MONITORING_SELECT_CONTENT", TranslationSource.Instance.CurrentCulture);

        public PerformanceViewModel()
        {
            
        }

        #region Commands

        /// <summary>
        /// Each access builds a new HandleCommand around the same handler.
        /// </summary>
        public ICommand CloseAfterCommand => new HandleCommand(this.CloseAfterAction);

        private void CloseAfterAction(Object parameter)
        {
            var sChart = (MonitoringLineChart)parameter;
            IsChartAllHidden(GroupLineCharts);
            //uncheck the matching checkbox
            for (int j = 0; j < this.CheckBoxes.Count; j++)
            {
                var mybox = this.CheckBoxes[j];
                string sName = sChart.DeviceType.ToString();
                if (mybox.Name == (sName))
                {
                    mybox.IsChecked = false;
                }
            }
        }

        public ICommand CheckBoxCommand => new HandleCommand(this.CheckBoxAction);

        public Visibility NoneChartsText
        {
            get { return _noneChartsText; }
            set
            {
                if (_noneChartsText != value)
                {
                    _noneChartsText = value;
                    this.OnPropertyChanged("NoneChartsText");
                }
            }
        }

        private void CheckBoxAction(Object parameter)
        {
            var sName = ((CheckBox)parameter).Name;
        }

        #endregion

        #region Properties
        public List<CheckBox> CheckBoxes
        {
            get { return _checkboxes; }
            set
            {
                if (_checkboxes != value)
                {
                    _checkboxes = value;
                    OnPropertyChanged("CheckBoxes");
                }
            }
        }

        public List<CheckBox> SetupCheckBoxes(List<MonitoringLineChart> lineCharts)
        {
            if (AppConfigModel.GlobalSettings.MonitoringSettings == null)
            {
                AppConfigModel.GlobalSettings.MonitoringSettings = new MonitoringSettingsModel();
            }
            // CheckList is indexed by the DeviceType value, so it is padded with true up to nine
            // entries and device types without a saved flag start checked; a longer list is left
            // as is.
            while (AppConfigModel.GlobalSettings.MonitoringSettings.CheckList.Count < 9)  // 9 (0~8) is max amount of devicetype
                AppConfigModel.GlobalSettings.MonitoringSettings.CheckList.Add(true);
            var newCheckBoxes = new List<CheckBox>();

            for (int i = 0; i < lineCharts.Count; i++)
            {
                CheckBox tempcheckBox = new CheckBox();
                // IsChecked is set before the handlers are attached, so this initial state does
                // not run CheckedChanged; the chart visibility is set at the end of the loop
                // instead.
                tempcheckBox.IsChecked = AppConfigModel.GlobalSettings.MonitoringSettings.CheckList[(int)lineCharts[i].DeviceType];
                tempcheckBox.Checked += CheckedChanged;
                tempcheckBox.Unchecked += CheckedChanged;
                // Name holds the DeviceType name so CheckedChanged can parse it back and
                // CloseAfterAction can match it.
                tempcheckBox.Name = lineCharts[i].DeviceType.ToString();
                tempcheckBox.Content = lineCharts[i].Title;
                newCheckBoxes.Add(tempcheckBox);
                lineCharts[i].Visibility = (tempcheckBox.IsChecked == true) ? Visibility.Visible : Visibility.Collapsed;
            }
            // The list is returned, not stored; CloseAfterAction only sees boxes once they are
            // placed in CheckBoxes.
            return newCheckBoxes;
        }

        //show or hide the line chart matching the checkbox
        void CheckedChanged(object sender, RoutedEventArgs e)
        {
            var tbox = (CheckBox)sender;
            string currentString = tbox.Name;

            DeviceType index = (DeviceType)Enum.Parse(typeof(DeviceType), currentString);
            // The card whose Description equals VGAName selects the device, so only the chart of
            // that device and the toggled type changes; First throws if no card or chart matches.
            var currentCard = DisplayCardModel.DisplayCards.Where(d => d.Description == VGAName).First();
            var devicestackGroupchart = GroupLineCharts.Where(i => (i.DeviceType == index && i.DeviceID == currentCard.DeviceID)).ToList();
            //check box toggle 
            if (tbox.IsChecked == true)
            {
                devicestackGroupchart.First().Visibility = Visibility.Visible;
            }
            else
            {
                devicestackGroupchart.First().Visibility = Visibility.Collapsed;
            }
            // Only the in-memory settings change; SaveAppSettings must run for the choice to reach
            // Settings.json.
            AppConfigModel.GlobalSettings.MonitoringSettings.CheckList[(int)index] = tbox.IsChecked == true;
            IsChartAllHidden(GroupLineCharts);
        }

        public void IsChartAllHidden(List<MonitoringLineChart> charts)
        {
            var visibleCharts = charts.Where(i => i.Visibility == Visibility.Visible).ToList();
            if (visibleCharts.Count == 0)//全部隐藏了.
            {
                this.NoneChartsText = Visibility.Visible;
            }
            else
            {
                this.NoneChartsText = Visibility.Hidden;
            }
        }

        public string SelectContent
        {
            get { return _selectContent; }
            set
            {
                // The assigned value is ignored and the text reloaded in the current culture, so
                // assigning anything refreshes the binding after a language switch.
                _selectContent = Strings.ResourceManager.GetString("MONITORING_SELECT_CONTENT", TranslationSource.Instance.CurrentCulture);
                OnPropertyChanged("SelectContent");
            }

        }

        #endregion
    }
}

/*
 * View model for a warning dialog showing a message, a localized close caption and an optional
 * support-page hyperlink, titled with the executing assembly's name.
 */
using System;
using ZentaTia.Models;
using ZentaTia.i18n;
using System.Windows;

namespace ZentaTia.ViewModel
{
    public class WarnWindowViewModel : DialogViewModelBase<DialogResults>
    {
        public WarnWindowViewModel(string WarnContent, bool ShowHyperLink = true)
        {
            this.Title = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            this.WarningContent = WarnContent;

            // ShowHyperLink defaults to true, so callers must pass false to collapse the link.
            this.ShowHyperLink = ShowHyperLink ? Visibility.Visible : Visibility.Collapsed;

            this.DLG_CLOSE = Strings.DLG_CLOSE;
            this.HyperLinkDescription = Strings.DLG_SUPPORT_PAGE;
            this.SupportWebSite = new Uri("https://www.vendor-support.example/en/US/content/home");
        }

        public string WarningContent { get; set; }

        /// <summary>
        /// 控制超链接是否显示
        /// </summary>
        public Visibility ShowHyperLink { get; set; }

        public string DLG_CLOSE { get; set; }

        public string HyperLinkDescription { get; set; }

        public Uri SupportWebSite { get; set; }
    }
}

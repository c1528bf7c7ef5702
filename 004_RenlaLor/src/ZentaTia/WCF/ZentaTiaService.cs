/*
 * Implements the on-screen display service by writing each call straight into
 * OSDSettingManager.Manager, so every service instance shares state with the bound control. String
 * arguments are turned into brushes or alignments here before being stored, and exception details
 * are returned to the caller as fault details.
 */
using RenlaLor;
using System.Collections;
using System.Windows;
using System.Windows.Media;

namespace ZentaTia.WCF
{
    [System.ServiceModel.ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ZentaTiaService : IZentaTiaService
    {
        public ZentaTiaService()
        {
        }

        public string GetData()
        {
            return "This is a test";
        }

        public void ShowOSD()
        {
            // Toggles: Visible becomes Collapsed, while Collapsed or Hidden becomes Visible.
            OSDSettingManager.Manager.PANEL_VISIBILITY = 
                (OSDSettingManager.Manager.PANEL_VISIBILITY == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }

        public void HideOSDAnyway()
        {
            OSDSettingManager.Manager.PANEL_VISIBILITY = Visibility.Collapsed;
        }

        public void SetOSDEnable(bool enable)
        {
            OSDSettingManager.Manager.ENABLE = enable;
        }
        public void SetGraphicData(Hashtable dataTable)
        {
            // Assignments run in order, so a failing cast leaves earlier ones applied: a missing
            // numeric key unboxes null and throws, and a boxed int or float throws
            // InvalidCastException because unboxing needs an exact double.
            OSDSettingManager.Manager.CARDNAME = (string)dataTable["CARDNAME"];
            OSDSettingManager.Manager.GPUUSAGE = (double)dataTable["GPUUSAGE"];
            OSDSettingManager.Manager.TEMPERATURE = (double)dataTable["TEMPERATURE"];
            OSDSettingManager.Manager.GPUVOLTAGE = (double)dataTable["GPUVOLTAGE"];
            OSDSettingManager.Manager.GPUFREQUENCY = (double)dataTable["GPUFREQUENCY"];
            OSDSettingManager.Manager.VRAMFREQUENCY = (double)dataTable["VRAMFREQUENCY"];
            OSDSettingManager.Manager.CPUUSAGE = (double)dataTable["CPUUSAGE"];
            OSDSettingManager.Manager.MEMORYUSAGE = (double)dataTable["MEMORYUSAGE"];
        }
        public void SetItemsVisibility(Visibility[] visibilityArray)
        {
            // The caller's array is stored as is; a new deserialized array always counts as a
            // change.
            OSDSettingManager.Manager.ITEMVISIBLEARRAY = visibilityArray;
        }
        public void SetBgOpacity(int opacity)
        {
            // The int is widened without scaling, so 50 is stored as 50.0.
            OSDSettingManager.Manager.OPACITY = opacity;
        }
        public void SetReadingColor(string readingColorStr)
        {
            // ConvertFromString accepts hex or named colors and throws on unrecognized text,
            // leaving the previous brush in place.
            OSDSettingManager.Manager.READINGCOLOR = (SolidColorBrush)new BrushConverter().ConvertFromString(readingColorStr);

        }
        public void SetTitleColor(string titleColorStr)
        {
            OSDSettingManager.Manager.TITLECOLOR = (SolidColorBrush)new BrushConverter().ConvertFromString(titleColorStr);
        }
        public void SetBackgroundColor(string bgColorStr)
        {
            OSDSettingManager.Manager.BACKGROUNDCOLOR = (SolidColorBrush)new BrushConverter().ConvertFromString(bgColorStr);
        }
        public void SetOSDPosition(string positionStr)
        {
            // POSITION is set first, raising ChangePosition, and then the stack alignment follows
            // the code.
            OSDSettingManager.Manager.POSITION = positionStr;
            switch (positionStr)
            {
                // Top codes align the stack to the top; "LB" and "RB" align it to the bottom; any
                // other string still goes through POSITION but gets Top.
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
            // Stored unchecked; ChangePanelSize subscribers receive the string as sent.
            OSDSettingManager.Manager.PANELSIZE = panelSizeStr;
        }
    }
}

/*
 * WCF service contract through which a client toggles, hides or enables the on-screen display and
 * pushes readings, item visibility, opacity, colors, position and panel size.
 */
using RenlaLor;
using System.Collections;
using System.ServiceModel;
using System.Windows;

namespace ZentaTia.WCF
{
    [ServiceContract]
    public interface IZentaTiaService
    {
        [OperationContract]
        string GetData();
        [OperationContract]
        void ShowOSD();
        [OperationContract]
        void HideOSDAnyway();
        [OperationContract]
        void SetOSDEnable(bool enable);
        /// <summary>
        /// The implementation reads eight fixed keys from the table, expecting a string under
        /// CARDNAME and boxed doubles under the rest.
        /// </summary>
        [OperationContract]
        void SetGraphicData(Hashtable dataTable);
        /// <summary>
        /// Replaces the whole item visibility array, which has eight slots by default.
        /// </summary>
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
    }
}

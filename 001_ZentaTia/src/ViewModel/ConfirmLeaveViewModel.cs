/*
 * View model for the dialog confirming you want to leave a custom profile; the button caption and
 * message are read from the localized strings on each get.
 */
using ZentaTia.Models;

namespace ZentaTia.ViewModel
{
    public class ConfirmLeaveViewModel : ZentaTia.ViewModel.DialogViewModelBase<DialogResults>
    {
        public ConfirmLeaveViewModel(string title) : base(title)
        {
        }

        public string ConfirmBTNContent
        {
            get { return ZentaTia.i18n.Strings.DLG_LEAVE; }
        }
        public string RemoveMsg
        {
            get { return ZentaTia.i18n.Strings.DLG_LEAVECUSTOMPROFILE_CONTENT; }
        }
    }
}

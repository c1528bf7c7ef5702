/*
 * View model for the dialog confirming a profile's removal. The constructor keeps the profile
 * name, and RemoveMsg formats the PROF_REMOVEMSG resource, in the TranslationSource culture, with
 * that name as its first argument.
 */
using ZentaTia.Models;
using ZentaTia.i18n;
using System.Text;

namespace ZentaTia.ViewModel
{
    public class ConfirmRemovalViewModel : DialogViewModelBase<DialogResults>
    {
        private string _name = "";
        public ConfirmRemovalViewModel(string title, string profile) : base(title)
        {
            _name = profile;
        }

        public string ConfirmBTNContent
        {
            get { return ZentaTia.i18n.Strings.DLG_REMOVE; }
        }

        public string RemoveMsg
        {
            get { return string.Format(Strings.ResourceManager.GetString("PROF_REMOVEMSG", TranslationSource.Instance.CurrentCulture),_name); }
        }
    }
}

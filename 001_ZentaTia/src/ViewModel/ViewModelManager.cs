/*
 * Declares an empty class whose constructor does nothing.
 */
namespace ZentaTia.ViewModel
{
    public class ViewModelManager
    {
        public ViewModelManager()
        {
        }
    }
}

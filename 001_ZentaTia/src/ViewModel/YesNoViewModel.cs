/*
 * Abstract yes/no dialog base: both commands call the same AnswerAfterAction with the command
 * parameter, so subclasses tell the answers apart by that parameter alone.
 */
using ZentaTia.Commands;
using ZentaTia.Models;
using System.Windows.Input;
using System.Windows;

namespace ZentaTia.ViewModel
{
    public abstract class YesNoViewModel : DialogViewModelBase<DialogResults>
    {
        /// <summary>
        /// 初始化一个YesNo的ViewMode
        /// </summary>
        /// <param name="title">title内容为""时，不显示Title.</param>
        public YesNoViewModel(string title):base(title)
        {
        }

        public string YesContent { get; set; }

        public string NoContent { get; set; }

        public string Content { get; set; }

        public Visibility IsShowYes { get; set; }

        public Visibility IsShowNo { get; set; }

        /// <summary>
        /// Each access builds a new HandleCommand; the shared handler does nothing unless a
        /// subclass overrides it.
        /// </summary>
        public ICommand YesAfterCommand=> new HandleCommand(this.AnswerAfterAction);

        public ICommand NoAfterCommand => new HandleCommand(this.AnswerAfterAction);

        protected virtual void AnswerAfterAction(object obj)
        {
     
        }
    }
}

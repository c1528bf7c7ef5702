/*
 * Yes/no dialog view model whose buttons map to a Confirm or Cancel result, with either button
 * hidden when its caption is null or empty.
 */
using System;
using System.Windows;

namespace ZentaTia.ViewModel
{
    public class UpdateCheckViewModel : YesNoViewModel
    {

        /// <summary>
        /// 初始化一个YesNo的ViewMode
        /// </summary>
        /// <param name="title">title内容为""时，不显示Title.</param>
        /// <param name="content"></param>
        /// <param name="yesContent">Yes选项为空时，YesButton不显示</param>
        /// <param name="noContent">No选项为空时，NoButton不显示 </param>
        public UpdateCheckViewModel(string title, string content, string yesContent, string noContent) : base(title)
        {
            this.YesContent = yesContent;
            this.NoContent = noContent;
            this.Title = title;
            this.Content = content;

            //设置是否隐藏Button.
            if (string.IsNullOrEmpty(yesContent)) this.IsShowYes = Visibility.Collapsed;
            if (string.IsNullOrEmpty(noContent)) this.IsShowNo = Visibility.Collapsed;
        }

        protected override void AnswerAfterAction(object obj)
        {
            // Convert.ToBoolean turns the command parameter, such as true or the string "True",
            // into the answer; null gives false and thus Cancel, and an unconvertible value
            // throws.
            if (Convert.ToBoolean(obj))
                this.DialogResult = Models.DialogResults.Confirm;

            else
                this.DialogResult = Models.DialogResults.Cancel;
        }
    }
}

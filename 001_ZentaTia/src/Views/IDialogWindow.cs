namespace ZentaTia.Views
{
    /// <summary>
    /// A dialog window DialogService can open; implemented by Windows with a public parameterless
    /// constructor.
    /// </summary>
    public interface IDialogWindow
    {
        bool? DialogResult { get; set; }

        object DataContext { get; set; }

        bool? ShowDialog();
    }
}

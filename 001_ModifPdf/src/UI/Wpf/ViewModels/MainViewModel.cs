/*
 * Internal class with only an empty parameterless constructor and no members.
 */
namespace ModifPdf.UI.Wpf.ViewModels
{
    internal class MainViewModel
    {
        public MainViewModel()
        {
        }
    }
}

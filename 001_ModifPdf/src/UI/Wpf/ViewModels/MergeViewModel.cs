/*
 * Internal class holding nothing but an empty parameterless constructor.
 */
namespace ModifPdf.UI.Wpf.ViewModels
{
    internal class MergeViewModel
    {
        public MergeViewModel()
        {
        }
    }
}

/*
 * Declares an internal, stateless model class with only an empty constructor.
 */
namespace ModifPdf.Core.Models
{
    internal class PdfDocumentInfo
    {
        public PdfDocumentInfo()
        {
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PdfSharp.Drawing;

namespace ModifPdf.Core.Services
{
    public class PdfImageConvertService
    {
        /// <summary>
        /// Convertit une liste d'images (jpg, png, etc.) en un PDF multipages
        /// </summary>
        /// <param name="imagePaths">Chemins des images à convertir</param>
        /// <param name="outputPath">Chemin du fichier PDF final</param>
        public void ImagesToPdf(IList<string> imagePaths, string outputPath)
        {
            if (imagePaths == null || imagePaths.Count == 0)
                throw new ArgumentException("Aucune image fournie.", nameof(imagePaths));

            using (PdfDocument document = new PdfDocument())
            {
                foreach (var imagePath in imagePaths)
                {
                    if (!File.Exists(imagePath))
                        throw new FileNotFoundException("Fichier image introuvable.", imagePath);

                    // A missing image stops the whole run and nothing is saved; earlier pages are
                    // discarded with the document.
                    using (XImage img = XImage.FromFile(imagePath))
                    {
                        // Chaque image devient une page
                        PdfPage page = document.AddPage();
                        // Page size in points is pixels times 72 over DPI: 1200 px at 300 DPI
                        // gives 288 points, so the page matches the image's printed size.
                        page.Width = (XUnit)(img.PixelWidth * 72 / img.HorizontalResolution);
                        page.Height = (XUnit)(img.PixelHeight * 72 / img.VerticalResolution);

                        using (XGraphics gfx = XGraphics.FromPdfPage(page))
                        {
                            // The image is stretched to the full page, which has the same
                            // proportions, so it is not distorted.
                            gfx.DrawImage(img, 0, 0, (double)page.Width, (double)page.Height);
                        }
                    }
                }

                // S'assure que le dossier cible existe
                string outputDirectory = Path.GetDirectoryName(outputPath);
                // A bare file name gives an empty directory, which CreateDirectory would reject.
                if (!string.IsNullOrEmpty(outputDirectory))
                    Directory.CreateDirectory(outputDirectory);
                document.Save(outputPath);
            }
        }
    }

    /// <summary>
    /// Empty type; it holds no logic.
    /// </summary>
    internal class PdfReorderService
    {
        public PdfReorderService()
        {
        }
    }

    /// <summary>
    /// Values are degrees so the cast adds directly to the page's Rotate value.
    /// </summary>
    public enum PdfRotation
    {
        Rotate0 = 0,
        Rotate90 = 90,
        Rotate180 = 180,
        Rotate270 = 270
    }

    public class PdfRotateService
    {
        /// <summary>
        /// Effectue une rotation d'une page spécifique (ou plusieurs pages) d'un PDF
        /// </summary>
        /// <param name="inputPath">Chemin du PDF d'origine</param>
        /// <param name="pagesToRotate">Numéros de page à pivoter (à partir de 1)</param>
        /// <param name="rotation">Angle du pivot : 90, 180 ou 270</param>
        /// <param name="outputPath">Chemin du fichier de sortie</param>
        public void RotatePages(string inputPath, IList<int> pagesToRotate, PdfRotation rotation, string outputPath)
        {
            if (!File.Exists(inputPath))
                throw new FileNotFoundException("Fichier source introuvable.", inputPath);

            // Modify mode lets the document be changed and saved to a new path.
            using (PdfDocument doc = PdfReader.Open(inputPath, PdfDocumentOpenMode.Modify))
            {
                int pageCount = doc.PageCount;

                // A null list is not checked here and fails on enumeration; a duplicate page
                // number is rotated twice.
                foreach (int pageNumber in pagesToRotate)
                {
                    // Numbers are 1-based; an out-of-range number aborts before saving, but
                    // earlier pages are already rotated in memory.
                    if (pageNumber < 1 || pageNumber > pageCount)
                        throw new ArgumentOutOfRangeException(nameof(pagesToRotate), $"La page {pageNumber} n'existe pas (le document a {pageCount} pages).");

                    PdfPage page = doc.Pages[pageNumber - 1];

                    // PDFSharp utilise 'Rotate' pour indiquer la rotation
                    // Valeurs possibles : 0, 90, 180, 270 (sens horaire)
                    int newRotation = ((page.Rotate + (int)rotation) % 360 + 360) % 360;
                    page.Rotate = newRotation;
                }

                string outputDirectory = Path.GetDirectoryName(outputPath);
                if (!string.IsNullOrEmpty(outputDirectory))
                    Directory.CreateDirectory(outputDirectory);
                doc.Save(outputPath);
            }
        }
    }

    public class PdfSplitService
    {
        /// <summary>
        /// Extrait une sélection de pages depuis un PDF
        /// </summary>
        /// <param name="inputPath">Chemin du PDF source</param>
        /// <param name="pagesToExtract">Numéros de pages à extraire (à partir de 1)</param>
        /// <param name="outputPath">Chemin du PDF de sortie</param>
        public void ExtractPages(string inputPath, IList<int> pagesToExtract, string outputPath)
        {
            if (!File.Exists(inputPath))
                throw new FileNotFoundException("Fichier source introuvable.", inputPath);

            if (pagesToExtract == null || pagesToExtract.Count == 0)
                throw new ArgumentException("Aucune page à extraire.", nameof(pagesToExtract));

            // Import mode is required for pages to be added to another document.
            using (PdfDocument source = PdfReader.Open(inputPath, PdfDocumentOpenMode.Import))
            {
                using (PdfDocument destination = new PdfDocument())
                {
                    int totalPages = source.PageCount;

                    // Order and duplicates are kept: {3, 1, 3} gives three pages in that order.
                    foreach (int pageNumber in pagesToExtract)
                    {
                        if (pageNumber < 1 || pageNumber > totalPages)
                            throw new ArgumentOutOfRangeException(nameof(pagesToExtract),
                                $"La page {pageNumber} n'existe pas (le document a {totalPages} pages).");

                        // Ajoute la page au doc de sortie
                        PdfPage page = source.Pages[pageNumber - 1];
                        destination.AddPage(page);
                    }

                    // Crée le dossier au besoin
                    string outputDirectory = Path.GetDirectoryName(outputPath);
                    if (!string.IsNullOrEmpty(outputDirectory))
                        Directory.CreateDirectory(outputDirectory);
                    destination.Save(outputPath);
                }
            }
        }

        /// <summary>
        /// Extrait une plage de pages (de startPage à endPage inclus)
        /// </summary>
        public void ExtractRange(string inputPath, int startPage, int endPage, string outputPath)
        {
            // Range bounds are checked only by ExtractPages, so a start below 1 fails there.
            if (startPage > endPage)
                throw new ArgumentException("La page de début doit être <= page de fin.");

            var pages = new List<int>();
            // Inclusive at both ends: 2 to 4 yields pages 2, 3 and 4.
            for (int i = startPage; i <= endPage; i++)
                pages.Add(i);

            ExtractPages(inputPath, pages, outputPath);
        }
    }
}

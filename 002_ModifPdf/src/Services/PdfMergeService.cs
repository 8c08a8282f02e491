/*
 * Merges PDF files into one new document by appending every page of each input, in the given
 * order. There must be at least two inputs, and each one must exist; a missing file throws before
 * anything is saved. The output folder is created when needed, and then the document is saved.
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace ModifPdf.Services
{
    public static class PdfMergeService
    {
        /// <summary>
        /// Merges a list of PDF files into a single PDF document.
        /// </summary>
        /// <param name="inputFiles">Les fichiers PDF sources, dans l’ordre de fusion.</param>
        /// <param name="outputPath">Chemin du fichier PDF fusionné.</param>
        public static void MergePdfFiles(IEnumerable<string> inputFiles, string outputPath)
        {
            if (inputFiles == null)
                throw new ArgumentNullException(nameof(inputFiles));

            var inputs = new List<string>(inputFiles);

            if (inputs.Count < 2)
                throw new InvalidOperationException("Il faut au moins deux fichiers PDF pour effectuer une fusion.");

            using (PdfDocument outputDocument = new PdfDocument())
            {
                foreach (var file in inputs)
                {
                    if (!File.Exists(file))
                        throw new FileNotFoundException("Fichier introuvable : " + file);

                    // Import mode lets AddPage copy this document's pages into the output
                    // document.
                    using (PdfDocument inputDocument = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                    {
                        for (int i = 0; i < inputDocument.PageCount; i++)
                        {
                            outputDocument.AddPage(inputDocument.Pages[i]);
                        }
                    }
                }

                string outputDirectory = Path.GetDirectoryName(outputPath);
                // A bare file name such as "out.pdf" yields an empty directory, so nothing is
                // created and the file is written to the current directory.
                if (!string.IsNullOrEmpty(outputDirectory))
                    Directory.CreateDirectory(outputDirectory);
                outputDocument.Save(outputPath);
            }
        }
    }
}

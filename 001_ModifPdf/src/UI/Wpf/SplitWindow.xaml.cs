/*
 * Lets the user pick one PDF and a page list such as "1-3,5", then writes those pages to a new
 * file through PdfSplitService. ParsePages turns the text into a sorted list of distinct page
 * numbers before the save dialog opens. A badly written list is therefore reported by the click
 * handler's catch without asking for an output path. The chosen input path is kept in a field
 * between the two clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using ModifPdf.Core.Services;

namespace ModifPdf.UI.Wpf
{
    public partial class SplitWindow : Window
    {
        /// <summary>
        /// Null until a file is chosen; ExtractButton_Click refuses to run while it is blank.
        /// </summary>
        private string? _inputPdfPath;
        private readonly PdfSplitService _splitService = new();

        public SplitWindow()
        {
            InitializeComponent();
        }

        private void SelectPdfButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter = "Fichiers PDF (*.pdf)|*.pdf",
                Multiselect = false
            };

            if (dlg.ShowDialog() == true)
            {
                _inputPdfPath = dlg.FileName;
                PdfPathTextBox.Text = _inputPdfPath;
            }
        }

        private void ExtractButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(_inputPdfPath))
                {
                    MessageBox.Show("Sélectionne d'abord un fichier PDF.", "Info",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                if (string.IsNullOrWhiteSpace(PagesTextBox.Text))
                {
                    MessageBox.Show("Indique les pages à extraire.", "Info",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                var pages = ParsePages(PagesTextBox.Text);

                var dlg = new SaveFileDialog
                {
                    Filter = "Fichier PDF (*.pdf)|*.pdf",
                    FileName = "extrait.pdf"
                };

                if (dlg.ShowDialog() == true)
                {
                    _splitService.ExtractPages(_inputPdfPath, pages, dlg.FileName);
                    MessageBox.Show("Extraction terminée.", "Succès",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erreur lors de l'extraction : " + ex.Message,
                    "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Parses comma-separated tokens, each either a single page or an inclusive range written
        /// start-end, and throws FormatException on any other token. Empty tokens from doubled
        /// commas are skipped. Example: "5, 1-3, 2" gives the tokens 5, 1-3 and 2, expands to
        /// 5,1,2,3,2 and returns [1, 2, 3, 5].
        /// </summary>
        private static List<int> ParsePages(string input)
        {
            var result = new List<int>();

            var tokens = input.Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim());

            foreach (var token in tokens)
            {
                if (token.Contains('-'))
                {
                    // Empty parts are dropped, so "-3", "3-" and "-" have fewer than two parts and
                    // fail. "1-2-3" has three parts and fails too.
                    var rangeParts = token.Split('-', StringSplitOptions.RemoveEmptyEntries);
                    if (rangeParts.Length != 2)
                        throw new FormatException($"Intervalle invalide : '{token}'.");

                    // int.TryParse accepts surrounding spaces, so "1 - 3" still reads as 1 and 3.
                    if (!int.TryParse(rangeParts[0], out int start) ||
                        !int.TryParse(rangeParts[1], out int end))
                        throw new FormatException($"Intervalle invalide : '{token}'.");

                    // Equal ends are allowed; for example, "4-4" adds page 4 only.
                    if (start > end)
                        throw new FormatException($"Intervalle invalide (début > fin) : '{token}'.");

                    for (int i = start; i <= end; i++)
                        result.Add(i);
                }
                else
                {
                    if (!int.TryParse(token, out int page))
                        throw new FormatException($"Numéro de page invalide : '{token}'.");

                    result.Add(page);
                }
            }

            // On enlève les doublons et on trie
            return result
                .Distinct()
                .OrderBy(p => p)
                .ToList();
        }
    }
}

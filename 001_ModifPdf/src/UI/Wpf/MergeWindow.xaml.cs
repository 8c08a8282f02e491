/*
 * Builds an ordered list of PDF files to merge. Picks are appended to a private list and mirrored
 * in the list box, and selected entries can be removed from both. The merge button hands the list
 * to PdfMergeService once it holds at least two files and an output path has been chosen, and any
 * merge error is shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;

namespace ModifPdf.UI.Wpf
{
    public partial class MergeWindow : Window
    {
        /// <summary>
        /// Paths in merge order, kept in step with PdfListBox.Items, which hold the same strings.
        /// </summary>
        private readonly List<string> _pdfFiles = new();

        public MergeWindow()
        {
            InitializeComponent();
        }

        private void AddFilesButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter = "Fichiers PDF (*.pdf)|*.pdf",
                Multiselect = true
            };

            if (dlg.ShowDialog() == true)
            {
                foreach (var file in dlg.FileNames)
                {
                    _pdfFiles.Add(file);
                    PdfListBox.Items.Add(file);
                }
            }
        }

        private void RemoveSelectedButton_Click(object sender, RoutedEventArgs e)
        {
            // The selected items are copied first, because removing entries from Items while
            // walking SelectedItems would change the collection being enumerated.
            var selected = new List<string>();
            foreach (var item in PdfListBox.SelectedItems)
                selected.Add(item.ToString());

            foreach (var item in selected)
            {
                _pdfFiles.Remove(item);
                PdfListBox.Items.Remove(item);
            }
        }

        private void MergeButton_Click(object sender, RoutedEventArgs e)
        {
            // With fewer than two files nothing is merged and no save dialog opens.
            if (_pdfFiles.Count < 2)
            {
                MessageBox.Show("Ajoute au moins deux fichiers PDF.", "Info",
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var dlg = new SaveFileDialog
            {
                Filter = "Fichier PDF (*.pdf)|*.pdf",
                FileName = "fusion.pdf"
            };

            if (dlg.ShowDialog() == true)
            {
                try
                {
                    Services.PdfMergeService.MergePdfFiles(_pdfFiles, dlg.FileName);
                    MessageBox.Show("Fusion terminée.", "Succès",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Erreur lors de la fusion : " + ex.Message,
                        "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
    }
}

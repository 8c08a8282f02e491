/*
 * Collects image files chosen by the user and turns them into one PDF through
 * PdfImageConvertService. Each pick from the open dialog is appended both to a private list and to
 * the list box, so the two stay in step and keep the order of selection. Creating the PDF needs at
 * least one image and a chosen output path, and the whole list is then handed to the service.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using ModifPdf.Core.Services;

namespace ModifPdf.UI.Wpf
{
    public partial class ConvertImagesWindow : Window
    {
        /// <summary>
        /// Ordered list passed to ImagesToPdf; a file picked again is added a second time.
        /// </summary>
        private readonly List<string> _imagePaths = new();
        private readonly PdfImageConvertService _convertService = new();

        public ConvertImagesWindow()
        {
            InitializeComponent();
        }

        private void AddImagesButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Filter = "Images (*.jpg;*.jpeg;*.png;*.bmp)|*.jpg;*.jpeg;*.png;*.bmp",
                Multiselect = true
            };

            if (dlg.ShowDialog() == true)
            {
                foreach (var file in dlg.FileNames)
                {
                    _imagePaths.Add(file);
                    ImagesListBox.Items.Add(file);
                }
            }
        }

        private void CreatePdfButton_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from the dialogs or the service is caught below and shown in a message
            // box instead of leaving the click handler.
            try
            {
                if (_imagePaths.Count == 0)
                {
                    MessageBox.Show("Ajoute au moins une image.", "Info",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                var dlg = new SaveFileDialog
                {
                    Filter = "Fichier PDF (*.pdf)|*.pdf",
                    FileName = "images.pdf"
                };

                if (dlg.ShowDialog() == true)
                {
                    _convertService.ImagesToPdf(_imagePaths, dlg.FileName);
                    MessageBox.Show("PDF créé avec succès.", "Succès",
                        MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erreur lors de la création du PDF : " + ex.Message,
                    "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}

/*
 * Hosts a PDF preview in a WebView2 control, opens or merges PDFs, and opens the split,
 * image-conversion and list-merge windows as modal dialogs. The constructor starts WebView2 setup
 * without waiting for it, so DisplayPdf must handle a control whose CoreWebView2 is still null; in
 * that case it defers navigation to the initialization-completed event through the _pendingDisplay
 * field. A merge started from the merge button ends by showing its result in the same viewer. The
 * details tab is filled once at startup from the assembly version and fixed texts.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Microsoft.Web.WebView2.Core;
using ModifPdf.UI.Wpf.ViewModels;

namespace ModifPdf.UI.Wpf
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handler of the file asked for before WebView2 is ready; null when none is pending.
        /// </summary>
        private EventHandler<CoreWebView2InitializationCompletedEventArgs> _pendingDisplay;

        public MainWindow()
        {
            // Must run first, because it creates the named controls that both init steps use.
            InitializeComponent();

            // Initialise le moteur WebView2 (preview PDF)
            InitializeWebView();

            // Remplit l'onglet "Détails" (version, auteur, site)
            InitializeAppInfo();
        }

        #region Init infos appli

        private void InitializeAppInfo()
        {
            TxtAppName.Text = "ModifPdf";

            var version = Assembly.GetExecutingAssembly().GetName().Version;
            if (version != null)
            {
                TxtAppVersion.Text = $"Version {version}";
            }
            else
            {
                TxtAppVersion.Text = "Version inconnue";
            }

            TxtAppAuthor.Text = "Créé par Ixdetro";
            TxtAppWebsite.Text = "https://ixdetro.example";
            TxtAppDescription.Text =
                "ModifPdf est un outil pratique pour ouvrir, fusionner, découper et convertir vos fichiers PDF, avec un aperçu intégré.";
        }

        #endregion

        #region WebView2 / PDF viewer

        /// <summary>
        /// This async void method is started from the constructor and returns to it at its first
        /// await, so the window opens before the viewer is ready. The catch below is the only place
        /// its failures are handled.
        /// </summary>
        private async void InitializeWebView()
        {
            try
            {
                TxtViewerStatus.Text = "Initialisation du viewer...";

                // Profile data goes under the user's local application data in ModifPdf\WebView2.
                // The folder is created here if it is missing, so the environment can use it.
                var userDataFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "ModifPdf",
                    "WebView2"
                );

                Directory.CreateDirectory(userDataFolder);

                // A null browser folder lets WebView2 use the installed runtime.
                // EnsureCoreWebView2Async then binds this environment to the control and fills
                // CoreWebView2.
                var env = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
                await PdfViewer.EnsureCoreWebView2Async(env);

                TxtViewerStatus.Text = "Viewer prêt.";
            }
            catch (Exception ex)
            {
                TxtViewerStatus.Text = "Erreur d'initialisation WebView2.";
                MessageBox.Show("Erreur lors de l'initialisation de WebView2 : " + ex.Message,
                    "Erreur WebView2", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shows a local PDF in the viewer, or records it for later if WebView2 is not ready yet. A
        /// blank or missing path only updates the status text and leaves the current-file label
        /// unchanged.
        /// </summary>
        private void DisplayPdf(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath) || !File.Exists(filePath))
            {
                TxtViewerStatus.Text = "Aucun fichier à afficher.";
                return;
            }

            TxtCurrentFile.Text = filePath;

            try
            {
                var uri = new Uri(filePath);

                if (PdfViewer.CoreWebView2 != null)
                {
                    PdfViewer.CoreWebView2.Navigate(uri.AbsoluteUri);
                    TxtViewerStatus.Text = "PDF chargé.";
                }
                else
                {
                    // Only the last deferred file is navigated to: each early call replaces the
                    // pending handler, which removes itself once initialization completes.
                    if (_pendingDisplay != null)
                        PdfViewer.CoreWebView2InitializationCompleted -= _pendingDisplay;

                    _pendingDisplay = (s, e) =>
                    {
                        PdfViewer.CoreWebView2InitializationCompleted -= _pendingDisplay;
                        _pendingDisplay = null;

                        // When e.IsSuccess is false the control never got a CoreWebView2, so only
                        // the status text changes.
                        if (e.IsSuccess)
                        {
                            PdfViewer.CoreWebView2.Navigate(uri.AbsoluteUri);
                            TxtViewerStatus.Text = "PDF chargé.";
                        }
                        else
                        {
                            TxtViewerStatus.Text = "Erreur de chargement PDF.";
                        }
                    };
                    PdfViewer.CoreWebView2InitializationCompleted += _pendingDisplay;
                }
            }
            catch (Exception ex)
            {
                // Catches path errors from Uri and navigation errors in the ready branch. The
                // deferred handler runs later, outside this try.
                TxtViewerStatus.Text = "Erreur de chargement PDF.";
                MessageBox.Show("Impossible d'afficher le PDF : " + ex.Message,
                    "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #region Ouvrir / Fusionner

        private void BtnOpenPdf_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Title = "Sélectionner un PDF",
                Filter = "Fichiers PDF (*.pdf)|*.pdf",
                Multiselect = false
            };

            if (dlg.ShowDialog() == true)
            {
                DisplayPdf(dlg.FileName);
            }
        }

        /// <summary>
        /// Merging needs at least two files and an output path. Cancelling either dialog ends the
        /// handler silently, and the merged file is shown only after the service returns without
        /// error.
        /// </summary>
        private void BtnMergePdf_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog
            {
                Title = "Sélectionner les PDF à fusionner",
                Filter = "Fichiers PDF (*.pdf)|*.pdf",
                Multiselect = true
            };

            if (dlg.ShowDialog() != true)
                return;

            // Files are passed to the merge service in the order the dialog returns them.
            var pdfFiles = dlg.FileNames;

            if (pdfFiles == null || pdfFiles.Length < 2)
            {
                MessageBox.Show("Veuillez sélectionner au moins deux fichiers PDF.",
                    "Fusion impossible", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var sfd = new SaveFileDialog
            {
                Title = "Enregistrer le PDF fusionné",
                Filter = "Fichiers PDF (*.pdf)|*.pdf",
                FileName = "fusion.pdf"
            };

            if (sfd.ShowDialog() != true)
                return;

            var outputPath = sfd.FileName;

            try
            {
                Services.PdfMergeService.MergePdfFiles(pdfFiles, outputPath);

                MessageBox.Show("La fusion des PDF est terminée.",
                    "Succès", MessageBoxButton.OK, MessageBoxImage.Information);

                // On affiche le résultat fusionné dans le viewer
                DisplayPdf(outputPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erreur lors de la fusion des PDF : " + ex.Message,
                    "Erreur", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion

        #region Split / Convert (fenêtres)

        private void SplitButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner ties the modal window to this one so it stays above it, and ShowDialog
            // blocks until it closes.
            var win = new SplitWindow
            {
                Owner = this
            };
            win.ShowDialog();
        }

        private void ConvertImagesButton_Click(object sender, RoutedEventArgs e)
        {
            var win = new ConvertImagesWindow
            {
                Owner = this
            };
            win.ShowDialog();
        }

        private void MergeListButton_Click(object sender, RoutedEventArgs e)
        {
            var win = new MergeWindow
            {
                Owner = this
            };
            win.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Only switches the tab and the status text; the details themselves were filled once in
        /// the constructor.
        /// </summary>
        private void BtnDetails_Click(object sender, RoutedEventArgs e)
        {
            // Affiche l'onglet "Détails"
            MainTabControl.SelectedItem = TabDetails;
            TxtViewerStatus.Text = "Affichage des détails du logiciel.";
        }
    }
}

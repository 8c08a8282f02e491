using System.Windows.Controls;

namespace ModifPdf.UI.Wpf.Resources
{
    /// <summary>
    /// Logique d'interaction pour Styles.xaml
    /// </summary>
    public partial class Styles : Page
    {
        /// <summary>
        /// Page with an empty grid; it holds no styles.
        /// </summary>
        public Styles()
        {
            InitializeComponent();
        }
    }
}

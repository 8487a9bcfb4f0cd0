using System.Windows;
namespace thesaurus
{
    /// <summary>
    /// Interaction logic for SuggestionsView.xaml
    /// </summary>
    public partial class SuggestionsView : Window
    {
        public SuggestionsView()
        {
            // Loads the XAML; the Logo image field is null until this call runs.
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;


namespace thesaurus
{
    /// <summary>
    /// Interaction logic for SuggestionNodeView.xaml
    /// </summary>
    public partial class SuggestionNodeView : UserControl
    {
        public SuggestionNodeView()
        {
            // Loads the XAML; NodeButton and the named borders and labels are null until then.
            InitializeComponent();
        }
    }
}

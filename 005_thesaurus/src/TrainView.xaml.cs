using System.Windows;
namespace thesaurus
{
    /// <summary>
    /// Interaction logic for TrainView.xaml
    /// </summary>
    public partial class TrainView : Window
    {
        public TrainView()
        {
            // Loads the XAML; DirPath and both buttons are null until this call runs.
            InitializeComponent();
        }
    }
}

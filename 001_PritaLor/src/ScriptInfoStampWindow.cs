using Dynamo.Controls;
using Dynamo.Models;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;

namespace PritaLor
{
    /// <summary>
    /// Interaction logic for ScriptInfoStampWindow.xaml
    /// </summary>
    public partial class ScriptInfoStampWindow : Window
    {
        public ScriptInfoStampWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both noteButton and ClipBoardButton route here; sender tells which one was clicked.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
           
        }
    }
}

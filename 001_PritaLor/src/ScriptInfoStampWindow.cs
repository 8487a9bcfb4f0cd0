using Dynamo.Controls;
using Dynamo.Models;
using Dynamo.ViewModels;
using System;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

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
            // Once loaded, DSimage shows the owning window (the Dynamo window) rendered into a bitmap,
            // the picture that ClipBoardButton copies.
            Loaded += (s, e) =>
            {
                var picture = new RenderTargetBitmap((int)Owner.ActualWidth, (int)Owner.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                picture.Render(Owner);
                DSimage.Source = picture;
            };
        }

        /// <summary>
        /// Both noteButton and ClipBoardButton route here; sender tells which one was clicked.
        /// ClipBoardButton copies the picture to the clipboard; noteButton adds a note naming the
        /// script to the current workspace of the Dynamo window that owns this dialog.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == ClipBoardButton)
            {
                Clipboard.SetImage((BitmapSource)DSimage.Source);
            }
            else if (sender == noteButton)
            {
                var viewModel = (DynamoViewModel)Owner.DataContext;
                var workspace = viewModel.Model.CurrentWorkspace;
                viewModel.Model.ExecuteCommand(new DynamoModel.CreateNoteCommand(Guid.NewGuid(), workspace.Name + " (" + workspace.FileName + ")", 0, 0, true));
            }
        }
    }
}

/*
 * Provides the WPF code-behind classes for this project's Dynamo node panels, and a view
 * customization that puts the RoadsAsSubregion panel inside the RoadsAsSubregionsNodeModel node.
 * Each panel constructor calls InitializeComponent, which loads the panel's XAML and connects its
 * named elements. CustomizeView creates a panel, adds it to the node's input grid and sets the
 * model as its DataContext, so XAML bindings read and write the model. The LiveRoadsAsPolyCurves
 * panel also has handlers that turn the ListView selection into a slash-delimited string in the
 * "watch" TextBox and push that string to the bound model property. Each class and member here
 * carries IsVisibleInDynamoLibrary(false), which keeps it out of the Dynamo library browser.
 */
using System.CodeDom.Compiler;
using System.Net.Mime;
using Autodesk.DesignScript.Interfaces;
using Autodesk.DesignScript.Runtime;
using Dynamo;
using Dynamo.Controls;
using Dynamo.Wpf;
using CyriTor.CyriTor;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace CyriTor
{
    namespace CyriTor
    {
        /// <summary>
        /// Vista personalizzata del nodo RoadsAsSubregions
        /// </summary>
        public class DynaMapsNodesRoadsAsSubregions : INodeViewCustomization<RoadsAsSubregionsNodeModel>
        {
            /// <summary>
            /// Called through INodeViewCustomization when a view for a RoadsAsSubregionsNodeModel
            /// is built; it adds UI and does not replace the node's standard ports.
            /// </summary>
            [IsVisibleInDynamoLibrary(false)]
            public void CustomizeView(RoadsAsSubregionsNodeModel model, NodeView nodeView)
            {
                // A new panel is created on each call, so each node view gets its own controls,
                // and all of them bind to the model they were given.
                var ui = new nodeUIRoadsAsSubregion();
                // inputGrid is the node body area, so the panel appears inside the node itself
                // rather than in a separate window.
                nodeView.inputGrid.Children.Add(ui);
                // With the node model as DataContext, the "{Binding comboBoxValue}" in a view's XAML
                // resolves against the model.
                ui.DataContext = model;
            }

            /// <summary>
            /// The class holds no fields, so there is nothing to release here.
            /// </summary>
            public void Dispose()
            {
            }


        }
        #region class "nodeUIProjectBuildingsOnTopo"
        /// <summary>
        /// Interaction logic for nodeui - BuildingsOnTopo.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUIProjectBuildingsOnTopo : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUIProjectBuildingsOnTopo()
            {
                // InitializeComponent comes from the XAML-generated half of this partial class.
                // Without it the control stays empty and its named elements stay null.
                InitializeComponent();
            }
        }
        #endregion


        #region class "nodeUIRoadsAsSubregion"
        /// <summary>
        /// Interaction logic for nodeui - RoadsAsSubregion.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUIRoadsAsSubregion : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUIRoadsAsSubregion()
            {
                InitializeComponent();
            }
        }
        #endregion

        #region class "nodeUITreeByPoints"
        /// <summary>
        /// Logica di interazione per nodeui - TreeByPoints.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUITreeByPoints : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUITreeByPoints()
            {
                InitializeComponent();
            }
        }
        #endregion

        #region class "nodeUIProjectRoadsOnTopo"
        /// <summary>
        /// Logica di interazione per nodeui - ProjectRoadsOnTopo.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUIProjectRoadsOnTopo : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUIProjectRoadsOnTopo()
            {
                InitializeComponent();
            }
        }
        #endregion

        #region class "nodeUIRoadsAsSurfaces"
        /// <summary>
        /// Logica di interazione per nodeui - RoadsAsSurface.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUIRoadsAsSurfaces : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUIRoadsAsSurfaces()
            {
                InitializeComponent();
            }
        }
        #endregion

        #region class "nodeUIRevitBuildings"
        /// <summary>
        /// Logica di interazione per nodeui - RevitBuildings.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUIRevitBuildings : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUIRevitBuildings()
            {
                InitializeComponent();
            } 
        }
        #endregion

        #region class "nodeUILiveTrees"
        /// <summary>
        /// Interaction logic for nodeui - LiveTrees.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUILiveTrees : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUILiveTrees()
            {
                InitializeComponent();
            } 
        }
        #endregion

        #region class "nodeUILiveRoadsAsPolyCurves"
        /// <summary>
        /// Interaction logic for nodeui - LiveRoadsAsPolyCurves.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUILiveRoadsAsPolyCurves : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUILiveRoadsAsPolyCurves()
            {
                InitializeComponent();
            }
            /// <summary>
            /// Rebuilds the selection string from scratch on each selection change, using each
            /// selected item's Name. For example, items named A and B give "/A/B/", and an empty
            /// selection gives "/".
            /// </summary>
            [IsVisibleInDynamoLibrary(false)]
            void updateList(object sender, SelectionChangedEventArgs e)
            {
                string watchText = "/";
                // The foreach casts each selected item to ListViewItem, so the list's entries must
                // be ListViewItem elements; any other item type throws InvalidCastException here.
                foreach (ListViewItem item in ListLuv.SelectedItems)
                {
                    watchText = watchText + item.Name + "/";
                }
                watch.Text = watchText;
                // The TextBox binding uses UpdateSourceTrigger=Explicit, so comboBoxValue on the
                // DataContext changes only on this call. Setting Text alone would not reach the
                // node.
                watch.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            /// <summary>
            /// Radio-button handler that selects every item and writes the full string, in the same
            /// "/name/name/" format as updateList.
            /// </summary>
            [IsVisibleInDynamoLibrary(false)]
            private void allElems(object sender, System.Windows.RoutedEventArgs e)
            {
                // IsChecked is a nullable bool, and comparing it with true treats the
                // indeterminate state (null) the same as unchecked, so the handler acts only on a
                // real check.
                if (((System.Windows.Controls.RadioButton)sender).IsChecked == true)
                {
                    // SelectAll is called first, so the loop below walks every item through
                    // SelectedItems. The string it builds lists all item names in selection order.
                    ListLuv.SelectAll();
                    string watchText = "/";
                    foreach (ListViewItem item in ListLuv.SelectedItems)
                    {
                        item.IsSelected = true;
                        watchText = watchText + item.Name + "/";
                    }
                    watch.Text = watchText;
                    // As in updateList, the explicit UpdateSource is what carries the new text to
                    // the node.
                    watch.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
            }

            /// <summary>
            /// Radio-button handler that clears the selection and the string.
            /// </summary>
            [IsVisibleInDynamoLibrary(false)]
            private void noElem(object sender, System.Windows.RoutedEventArgs e)
            {
                if (((System.Windows.Controls.RadioButton)sender).IsChecked == true)
                {
                    ListLuv.SelectedItems.Clear();
                    // This sets an empty string, not "/". The model therefore gets "" when this
                    // button is used, but "/" when the user deselects every item by hand through
                    // updateList.
                    watch.Text = "";
                    // Without this explicit push, the model would keep the previous selection
                    // string even though the TextBox shows empty.
                    watch.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
            }
        }
        #endregion

        #region class "nodeUILiveTopoMesh"
        /// <summary>
        /// Interaction logic for nodeui - LiveTopoMesh.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUILiveTopoMesh : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUILiveTopoMesh()
            {
                InitializeComponent();
            }
        }
        #endregion

        #region class "nodeUILiveTopoPoints"
        /// <summary>
        /// Interaction logic for nodeui - LiveTopoPoints.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUILiveTopoPoints : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUILiveTopoPoints()
            {
                InitializeComponent();
            } 
        }
        #endregion

        #region class "nodeUIFootPrintAsSurface"
        /// <summary>
        /// Interaction logic for nodeui - FootPrintAsSurface.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUIFootPrintAsSurface : System.Windows.Controls.UserControl
        {
            [IsVisibleInDynamoLibrary(false)]
            public nodeUIFootPrintAsSurface()
            {
                InitializeComponent();
            } 
        }
        #endregion
        #region class "nodeUI"
        /// <summary>
        /// Logica di interazione per nodeui.xaml
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public partial class nodeUI : System.Windows.Controls.UserControl
        {
            /// <summary>
            /// Same pattern as the other panels: the constructor only loads the markup from
            /// nodeui.xaml, and all behavior comes from the XAML and its bindings.
            /// </summary>
            [IsVisibleInDynamoLibrary(false)]
            public nodeUI()
            {
                InitializeComponent();
            }
        }
        #endregion


    }

}

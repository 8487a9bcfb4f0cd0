/*
 * Adds a "DynaMaps" item to Dynamo's View menu. Each click creates a new view model and a new map
 * window owned by the Dynamo window. When that window closes, it disposes its own view model,
 * which detaches the workspace handlers that view model attached.
 */
using System;
using System.CodeDom;
using System.IO.Compression;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Dynamo;
using Dynamo.Extensions;
using Dynamo.Graph.Nodes;
using Dynamo.Models;
using Dynamo.ViewModels;
using Dynamo.Wpf;
using Dynamo.Wpf.Extensions;
using RevitServices.Persistence;
using Autodesk.Revit.DB;
using Microsoft.Maps.MapControl.WPF;

namespace DynaMapsViewExtension
{
    public class DynaMapsViewExtension : IViewExtension
    {
        #region Available methods
        public void Dispose()
        {

        }

        public void Startup(ViewStartupParams p)
        {
   
        }

        

        public void Loaded(ViewLoadedParams p)
        {
            DynamoViewModel vm = p.DynamoWindow.DataContext as DynamoViewModel;

            MenuItem menuExtension = new MenuItem { Header = "DynaMaps" };
                       
            Window owner = p.DynamoWindow.Owner;
            menuExtension.Click += (sender, args) =>
            {
                
                var dataContext = new DynaMapsWindowViewModel(p);

                // Setting Owner keeps the map window above the Dynamo window, and WPF closes it
                // when Dynamo's window closes. The view model goes on MainGrid rather than on the
                // window itself.
                var window = new DynaMapsWindow(p, vm)
                {
                    MainGrid = { DataContext = dataContext},
                    Owner = p.DynamoWindow,
                };
                // Each window has its own view model. Disposing it on close detaches exactly the
                // NodeAdded and NodeRemoved handlers that this window's view model attached, and
                // leaves those of any other open DynaMaps window in place.
                window.Closed += (s, e) => dataContext.Dispose();

                       window.Show();                
            };
            p.AddMenuItem(MenuBarType.View, menuExtension, -1);
       }

        public void Shutdown()
        {
            
        }
        #endregion

        #region IExtension implementation

        public string UniqueId
        {
            get { return "0e3befba-7a13-4e66-b910-094830d96310"; }
        }

        public string Name
        {
            get { return "DynaMaps View Extension"; }
        }
        #endregion
    }
}

// Stand-in for Dynamo's WPF layer (DynamoCoreWpf.dll): node view customization, the node view,
// view extensions and their parameters, and the Dynamo view model, with only the members the
// DynaMaps parts call. Compile only: WPF does not run here.
using System;
using System.Windows;
using System.Windows.Controls;
using Dynamo.Controls;
using Dynamo.Graph.Nodes;
using Dynamo.Models;

namespace Dynamo.Wpf
{
    public interface INodeViewCustomization<in T> : IDisposable where T : NodeModel
    {
        void CustomizeView(T model, NodeView nodeView);
    }
}

namespace Dynamo.Controls
{
    public class NodeView : UserControl
    {
        public Grid inputGrid = new Grid();
    }
}

namespace Dynamo.ViewModels
{
    public class DynamoViewModel
    {
        public DynamoModel Model { get; }
        public DynamoViewModel(DynamoModel model) { Model = model; }
    }
}

namespace Dynamo.Wpf.Extensions
{
    public enum MenuBarType { File, Edit, View, Help, Packages }

    public class ViewStartupParams { }

    public class ViewLoadedParams : Dynamo.Extensions.ReadyParams
    {
        public Window DynamoWindow { get; }

        public ViewLoadedParams(Window dynamoWindow, DynamoModel model) : base(model) { DynamoWindow = dynamoWindow; }

        /// <summary>Dynamo puts the item into its menu bar; the stand-in has no menu bar.</summary>
        public void AddMenuItem(MenuBarType type, MenuItem menuItem, int index = -1) { }
    }

    public interface IViewExtension : IDisposable
    {
        string UniqueId { get; }
        string Name { get; }
        void Startup(ViewStartupParams viewStartupParams);
        void Loaded(ViewLoadedParams viewLoadedParams);
        void Shutdown();
    }
}

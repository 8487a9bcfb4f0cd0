using System;
using System.Windows;
using System.Windows.Controls;
using Dynamo;
using Dynamo.Graph.Nodes;
using Dynamo.Models;
using Dynamo.ViewModels;
using Dynamo.Wpf;
using Dynamo.Extensions;

namespace DynaMapsViewExtension
{
    /// <summary>
    /// Keeps the workspace the constructor attached the handlers to, so Dispose detaches them from that
    /// same workspace even after another one is opened.
    /// </summary>
    public class DynaMapsWindowViewModel : Dynamo.Core.NotificationObject, IDisposable
    {
        ReadyParams readyParams;
        Dynamo.Graph.Workspaces.WorkspaceModel workspace;

        public DynaMapsWindowViewModel(ReadyParams p)
        {
            readyParams = p;
            workspace = p.CurrentWorkspaceModel;
            p.CurrentWorkspaceModel.NodeAdded +=
              CurrentWorkspaceModel_NodesChanged;
            p.CurrentWorkspaceModel.NodeRemoved +=
              CurrentWorkspaceModel_NodesChanged;
        }

        private void CurrentWorkspaceModel_NodesChanged(NodeModel obj)
        {

        } 

        /// <summary>
        /// Must remove exactly the handlers added in the constructor, or the workspace events keep
        /// this view model reachable.
        /// </summary>
        public void Dispose()
        {
            workspace.NodeAdded -=
              CurrentWorkspaceModel_NodesChanged;
            workspace.NodeRemoved -=
              CurrentWorkspaceModel_NodesChanged;
        }
    }
}

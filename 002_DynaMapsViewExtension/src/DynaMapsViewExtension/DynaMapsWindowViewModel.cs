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
    /// Keeps the ready parameters so Dispose can detach the handlers from the same workspace object
    /// the constructor attached them to.
    /// </summary>
    public class DynaMapsWindowViewModel : Dynamo.Core.NotificationObject, IDisposable
    {
        ReadyParams readyParams;

        public DynaMapsWindowViewModel(ReadyParams p)
        {
            readyParams = p;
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
            readyParams.CurrentWorkspaceModel.NodeAdded -=
              CurrentWorkspaceModel_NodesChanged;
            readyParams.CurrentWorkspaceModel.NodeRemoved -=
              CurrentWorkspaceModel_NodesChanged;
        }
    }
}

// Stand-in for Dynamo's core (DynamoCore / DynamoServices): node models, their ports, the node
// attributes and the library attribute, with only the members the DynaMaps parts call. The graph
// run is in Workspace.cs and the AST in Ast.cs.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Dynamo.Core;
using ProtoCore.AST.AssociativeAST;

namespace Autodesk.DesignScript.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public class IsVisibleInDynamoLibraryAttribute : Attribute
    {
        public bool Visible { get; }
        public IsVisibleInDynamoLibraryAttribute(bool visible) { Visible = visible; }
    }
}

namespace Dynamo.Core
{
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void RaisePropertyChanged(string propertyName) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

namespace Dynamo.Graph.Nodes
{
    public class NodeNameAttribute : Attribute { public string Name; public NodeNameAttribute(string name) { Name = name; } }
    /// <summary>
    /// These attributes discard their arguments, so only NodeName can be read back. Dynamo's
    /// attributes keep them for the library and the ports.
    /// </summary>
    public class NodeDescriptionAttribute : Attribute { public NodeDescriptionAttribute(string description) { } }
    public class NodeCategoryAttribute : Attribute { public NodeCategoryAttribute(string category) { } }
    public class InPortNamesAttribute : Attribute { public InPortNamesAttribute(params string[] names) { } }
    public class InPortTypesAttribute : Attribute { public InPortTypesAttribute(params string[] types) { } }
    public class InPortDescriptionsAttribute : Attribute { public InPortDescriptionsAttribute(params string[] descriptions) { } }
    public class OutPortNamesAttribute : Attribute { public OutPortNamesAttribute(params string[] names) { } }
    public class OutPortTypesAttribute : Attribute { public OutPortTypesAttribute(params string[] types) { } }
    public class OutPortDescriptionsAttribute : Attribute { public OutPortDescriptionsAttribute(params string[] descriptions) { } }
    public class IsDesignScriptCompatibleAttribute : Attribute { }

    public enum PortType { Input, Output }

    /// <summary>
    /// Dynamo's ElementState has more states, Error among them; here a failed node only ever
    /// reaches Warning.
    /// </summary>
    public enum ElementState { Active, Warning }

    public class PortData
    {
        public string Name { get; }
        public string ToolTipString { get; }
        public PortData(string name, string toolTipString) { Name = name; ToolTipString = toolTipString; }
    }

    public class PortModel
    {
        public PortType PortType { get; }
        public NodeModel Owner { get; internal set; }
        public string Name { get; }
        public List<Dynamo.Graph.Connectors.ConnectorModel> Connectors { get; } = new List<Dynamo.Graph.Connectors.ConnectorModel>();

        /// <summary>
        /// The tooltip in data is dropped here, whereas Dynamo's PortModel keeps it as its ToolTip.
        /// </summary>
        public PortModel(PortType portType, NodeModel owner, PortData data)
        {
            PortType = portType;
            Owner = owner;
            Name = data.Name;
        }

        public int Index => PortType == PortType.Input ? Owner.InPorts.IndexOf(this) : Owner.OutPorts.IndexOf(this);
    }

    public abstract class NodeModel : NotificationObject
    {
        internal object[] Outputs = new object[0];

        public Guid GUID { get; } = Guid.NewGuid();
        public ObservableCollection<PortModel> InPorts { get; } = new ObservableCollection<PortModel>();
        public ObservableCollection<PortModel> OutPorts { get; } = new ObservableCollection<PortModel>();
        public ElementState State { get; private set; }
        public string ToolTipText { get; private set; } = "";

        public string Name =>
            ((NodeNameAttribute)Attribute.GetCustomAttribute(GetType(), typeof(NodeNameAttribute)))?.Name ?? GetType().Name;

        protected NodeModel() { }

        protected NodeModel(IEnumerable<PortModel> inPorts, IEnumerable<PortModel> outPorts)
        {
            foreach (var p in inPorts) { p.Owner = this; InPorts.Add(p); }
            foreach (var p in outPorts) { p.Owner = this; OutPorts.Add(p); }
        }

        /// <summary>Makes this node the owner of every port added so far.</summary>
        protected void RegisterAllPorts()
        {
            foreach (var p in InPorts.Concat(OutPorts)) p.Owner = this;
        }

        /// <summary>Marks the node as changed; the stand-in re-runs every node on the next run.</summary>
        protected virtual void OnNodeModified(bool forceExecute = false) { }

        public string AstIdentifierBase => "var_" + GUID.ToString("N");

        public IdentifierNode AstIdentifierForPreview => new IdentifierNode(AstIdentifierBase);

        public IdentifierNode GetAstIdentifierForOutputIndex(int outputIndex) =>
            new IdentifierNode(AstIdentifierBase + "_out" + outputIndex);

        /// <summary>Without an override every output is null, as a node that computes nothing.</summary>
        public virtual IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes) =>
            OutPorts.Select((p, i) => AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(i), new NullNode()));

        /// <summary>The value at an output port after the last run (null before it, or after an error).</summary>
        public object GetValue(int outPortIndex) => outPortIndex < Outputs.Length ? Outputs[outPortIndex] : null;

        public void Warning(string p)
        {
            State = ElementState.Warning;
            ToolTipText = p;
        }

        internal void ClearErrorsAndWarnings()
        {
            State = ElementState.Active;
            ToolTipText = "";
        }
    }
}

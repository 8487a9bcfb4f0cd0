// Stand-in for Dynamo's workspace and its notes, connectors, model (with its create-note command) and
// extension parameters, and for the part of its VM that runs a graph: each node after those it depends
// on, its BuildOutputAst evaluated with the upstream outputs, the named static methods called with lists
// coerced to the parameter types and replicated (shortest lacing) over a list given where one item is
// expected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Dynamo.Graph.Connectors;
using Dynamo.Graph.Nodes;
using Dynamo.Graph.Notes;
using Dynamo.Graph.Workspaces;
using ProtoCore.AST.AssociativeAST;

namespace Dynamo.Graph.Connectors
{
    public class ConnectorModel
    {
        public PortModel Start { get; private set; }
        public PortModel End { get; private set; }

        public static ConnectorModel Make(NodeModel start, NodeModel end, int startIndex, int endIndex)
        {
            var c = new ConnectorModel { Start = start.OutPorts[startIndex], End = end.InPorts[endIndex] };
            c.End.Connectors.Clear();
            c.Start.Connectors.Add(c);
            c.End.Connectors.Add(c);
            return c;
        }
    }
}

namespace Dynamo.Graph.Notes
{
    public class NoteModel
    {
        public string Text { get; set; }
    }
}

namespace Dynamo.Graph.Workspaces
{
    public class WorkspaceModel
    {
        readonly List<NodeModel> nodes = new List<NodeModel>();

        public IEnumerable<NodeModel> Nodes => nodes;

        public string Name { get; set; }
        public string FileName { get; set; }
        public List<NoteModel> Notes { get; } = new List<NoteModel>();

        public event Action<NodeModel> NodeAdded;
        public event Action<NodeModel> NodeRemoved;

        public void AddAndRegisterNode(NodeModel node)
        {
            nodes.Add(node);
            NodeAdded?.Invoke(node);
        }

        /// <summary>
        /// This only takes the node off the list and raises NodeRemoved. It disposes nothing,
        /// unlike Dynamo's, which disposes the node. Connectors to the removed node stay in place,
        /// so a node wired from it still runs it on the next Run.
        /// </summary>
        public void RemoveAndDisposeNode(NodeModel node)
        {
            nodes.Remove(node);
            NodeRemoved?.Invoke(node);
        }

        /// <summary>Runs every node after the nodes it depends on.</summary>
        public void Run()
        {
            var done = new HashSet<NodeModel>();
            foreach (var node in nodes) Run(node, done, new HashSet<NodeModel>());
        }

        void Run(NodeModel node, HashSet<NodeModel> done, HashSet<NodeModel> visiting)
        {
            if (done.Contains(node)) return;
            if (!visiting.Add(node)) throw new InvalidOperationException("The graph has a cycle at " + node.Name + ".");
            var inputs = new List<AssociativeNode>();
            var env = new Dictionary<string, object>();
            foreach (var port in node.InPorts)
            {
                var c = port.Connectors.FirstOrDefault();
                if (c == null) { inputs.Add(new NullNode()); continue; }
                Run(c.Start.Owner, done, visiting);
                var id = c.Start.Owner.GetAstIdentifierForOutputIndex(c.Start.Index);
                env[id.Value] = c.Start.Owner.GetValue(c.Start.Index);
                inputs.Add(id);
            }
            node.ClearErrorsAndWarnings();
            try
            {
                foreach (BinaryExpressionNode assignment in node.BuildOutputAst(inputs))
                    env[assignment.LeftNode.Value] = Evaluate(assignment.RightNode, env);
                node.Outputs = node.OutPorts.Select((p, i) =>
                    env.TryGetValue(node.GetAstIdentifierForOutputIndex(i).Value, out var v) ? v : null).ToArray();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                node.Outputs = new object[node.OutPorts.Count];
                node.Warning(e.Message);
            }
            done.Add(node);
        }

        static object Evaluate(AssociativeNode ast, Dictionary<string, object> env)
        {
            switch (ast)
            {
                case IdentifierNode id: return env.TryGetValue(id.Value, out var v) ? v : null;
                case StringNode s: return s.Value;
                case IntNode i: return i.Value;
                case DoubleNode d: return d.Value;
                case BooleanNode b: return b.Value;
                case NullNode _: return null;
                case IndexExpressionNode ix:
                    return ((IList)Evaluate(ix.Array, env))[(int)(long)Evaluate(ix.Index, env)];
                case FunctionCallNode f:
                    return Call(f.Function, f.FormalArguments.Select(a => Evaluate(a, env)).ToArray());
                // Dynamo evaluates the whole associative language. Here any other AST node throws,
                // and Run turns that into a warning on the node whose output is being built.
                default: throw new NotSupportedException(ast.GetType().Name);
            }
        }

        static Type ItemType(Type t) =>
            t.IsArray ? t.GetElementType()
            : t.IsGenericType && new[] { typeof(List<>), typeof(IList<>), typeof(IEnumerable<>) }.Contains(t.GetGenericTypeDefinition())
                ? t.GetGenericArguments()[0] : null;

        static int Rank(Type t) => ItemType(t) is Type item ? 1 + Rank(item) : 0;

        static int Rank(object v) => v is IList list && !(v is string)
            ? 1 + (list.Count == 0 ? 0 : list.Cast<object>().Max(Rank)) : 0;

        /// <summary>Calls a static method; an argument deeper than its parameter is replicated over, the shortest list deciding.</summary>
        static object Call(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            var over = Enumerable.Range(0, args.Length).Where(i => Rank(args[i]) > Rank(ps[i].ParameterType)).ToList();
            if (over.Count > 0)
            {
                int n = over.Min(i => ((IList)args[i]).Count);
                return Enumerable.Range(0, n).Select(k => Call(m, args.Select((a, i) => over.Contains(i) ? ((IList)a)[k] : a).ToArray())).ToList();
            }
            var values = ps.Select((p, i) => i < args.Length ? Coerce(args[i], p.ParameterType) : p.DefaultValue).ToArray();
            return m.Invoke(null, values);
        }

        static object Coerce(object v, Type t)
        {
            if (v == null)
            {
                if (t.IsValueType) throw new ArgumentException("A null was passed where a " + t.Name + " is expected.");
                return null;
            }
            if (t.IsInstanceOfType(v)) return v;
            if (ItemType(t) is Type item && v is IList list)
            {
                var items = list.Cast<object>().Select(x => Coerce(x, item)).ToList();
                if (t.IsArray)
                {
                    var array = Array.CreateInstance(item, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var typed = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (var x in items) typed.Add(x);
                return typed;
            }
            if (v is IConvertible && t.IsPrimitive) return Convert.ChangeType(v, t);
            throw new ArgumentException("A " + v.GetType().Name + " was passed where a " + t.Name + " is expected.");
        }
    }
}

namespace Dynamo.Models
{
    public class DynamoModel
    {
        public WorkspaceModel CurrentWorkspace { get; } = new WorkspaceModel();

        public void ForceRun() => CurrentWorkspace.Run();

        /// <summary>
        /// Only CreateNoteCommand can be executed. Dynamo's ExecuteCommand takes any recordable
        /// command, RunCancelCommand included, while here nothing executes a RunCancelCommand.
        /// </summary>
        public void ExecuteCommand(CreateNoteCommand command) => CurrentWorkspace.Notes.Add(new NoteModel { Text = command.NoteText });

        /// <summary>Executed, adds a note to the current workspace; the stand-in keeps only its text.</summary>
        public class CreateNoteCommand
        {
            internal string NoteText { get; }
            public CreateNoteCommand(Guid noteId, string noteText, double x, double y, bool defaultPosition) { NoteText = noteText; }
        }

        public class RunCancelCommand
        {
            public bool ShowErrors { get; }
            public bool CancelRun { get; }
            public RunCancelCommand(bool showErrors, bool cancelRun) { ShowErrors = showErrors; CancelRun = cancelRun; }
        }
    }
}

namespace Dynamo.Extensions
{
    public class ReadyParams
    {
        public Dynamo.Models.DynamoModel DynamoModel { get; }
        public WorkspaceModel CurrentWorkspaceModel => DynamoModel.CurrentWorkspace;
        public ReadyParams(Dynamo.Models.DynamoModel dynamoModel) { DynamoModel = dynamoModel; }
    }
}

namespace CoreNodeModels.Input
{
    /// <summary>Dynamo's Number node: a number a user types in.</summary>
    public class DoubleInput : NodeModel
    {
        public double Value { get; set; }

        public DoubleInput()
        {
            OutPorts.Add(new PortModel(PortType.Output, this, new PortData("", "Double")));
            RegisterAllPorts();
        }

        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes) =>
            new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildDoubleNode(Value)) };
    }

    /// <summary>Dynamo's Boolean node: true or false, as a user picks it.</summary>
    public class BoolSelector : NodeModel
    {
        public bool Value { get; set; }

        public BoolSelector()
        {
            OutPorts.Add(new PortModel(PortType.Output, this, new PortData("", "Boolean")));
            RegisterAllPorts();
        }

        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes) =>
            new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildBooleanNode(Value)) };
    }
}

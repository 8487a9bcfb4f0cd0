// Stand-in for Dynamo's associative AST (ProtoCore.AST.AssociativeAST): only the nodes and
// factory methods that the node models' BuildOutputAst uses. WorkspaceModel.Run evaluates them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ProtoCore.AST.AssociativeAST
{
    public abstract class AssociativeNode { }

    public class IdentifierNode : AssociativeNode
    {
        public string Value { get; }
        public IdentifierNode(string value) { Value = value; }
    }

    public class StringNode : AssociativeNode { public string Value { get; set; } }

    public class IntNode : AssociativeNode { public long Value { get; set; } }

    public class DoubleNode : AssociativeNode { public double Value { get; set; } }

    public class BooleanNode : AssociativeNode { public bool Value { get; set; } }

    public class NullNode : AssociativeNode { }

    public class FunctionCallNode : AssociativeNode
    {
        /// <summary>
        /// This stub holds the MethodInfo that WorkspaceModel.Run invokes by reflection, unlike
        /// Dynamo's FunctionCallNode, whose Function is itself an AST node naming the function.
        /// </summary>
        public MethodInfo Function { get; set; }
        public List<AssociativeNode> FormalArguments { get; set; }
    }

    public class IndexExpressionNode : AssociativeNode
    {
        public AssociativeNode Array { get; set; }
        public AssociativeNode Index { get; set; }
    }

    public class BinaryExpressionNode : AssociativeNode
    {
        public IdentifierNode LeftNode { get; set; }
        public AssociativeNode RightNode { get; set; }
    }

    public static class AstFactory
    {
        public static BinaryExpressionNode BuildAssignment(IdentifierNode lhs, AssociativeNode rhs) =>
            new BinaryExpressionNode { LeftNode = lhs, RightNode = rhs };

        public static StringNode BuildStringNode(string value) => new StringNode { Value = value };

        public static DoubleNode BuildDoubleNode(double value) => new DoubleNode { Value = value };

        public static BooleanNode BuildBooleanNode(bool value) => new BooleanNode { Value = value };

        public static IntNode BuildIntNode(long value) => new IntNode { Value = value };

        public static AssociativeNode BuildIndexExpression(AssociativeNode value, AssociativeNode index) =>
            new IndexExpressionNode { Array = value, Index = index };

        static AssociativeNode Call(Delegate func, List<AssociativeNode> arguments) =>
            new FunctionCallNode { Function = func.Method, FormalArguments = arguments };

        public static AssociativeNode BuildFunctionCall<TResult>(Func<TResult> func, List<AssociativeNode> arguments) => Call(func, arguments);
        public static AssociativeNode BuildFunctionCall<T1, TResult>(Func<T1, TResult> func, List<AssociativeNode> arguments) => Call(func, arguments);
        public static AssociativeNode BuildFunctionCall<T1, T2, TResult>(Func<T1, T2, TResult> func, List<AssociativeNode> arguments) => Call(func, arguments);
        public static AssociativeNode BuildFunctionCall<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> func, List<AssociativeNode> arguments) => Call(func, arguments);
        public static AssociativeNode BuildFunctionCall<T1, T2, T3, T4, T5, T6, TResult>(Func<T1, T2, T3, T4, T5, T6, TResult> func, List<AssociativeNode> arguments) => Call(func, arguments);
    }
}

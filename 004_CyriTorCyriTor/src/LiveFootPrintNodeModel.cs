/*
 * Defines the DynaMaps Dynamo nodes and the WPF customizations that draw their controls. Each node
 * model builds its ports in its public constructor and registers them. In BuildOutputAst it emits
 * a DesignScript call to a static method of DynaMapsNodesFunctions, so the geometry work happens
 * when the graph runs, not in these classes. Nodes without inputs call their method with no
 * arguments or, for the roads node, with the road type held in the node; the others forward their
 * input ports in the order they were added. Where a method returns a pair, the result is stored
 * once in the preview identifier and split by index over two outputs, and each view customization
 * places a XAML control in the node and binds it to the model.
 */
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Runtime;
using CyriTor.DynaMapsNodesUI;
using Dynamo.Controls;
using Dynamo.Graph.Nodes;
using Dynamo.Wpf;
using Newtonsoft.Json;
using ProtoCore.AST.AssociativeAST;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CyriTor.CyriTor
{
    /// <summary>
    /// The empty InPort attributes leave the node with no declared inputs, and no OutPort
    /// attributes are given, so its only output is the one built in the constructor.
    /// </summary>
    [NodeName("BuildingFootPrintPolygons")]
    [NodeDescription("Outputs the foorprints of the buildings sent from the DynaMaps view extension as polygons.")]
    [NodeCategory("DynaMaps.Live.Buildings")]
    [InPortNames()]
    [InPortTypes()]
    [InPortDescriptions()]
    [IsDesignScriptCompatible()]

    public class LiveFootPrintNodeModel : NodeModel
    {
        /// <summary>
        /// Newtonsoft.Json uses this constructor when a saved graph is opened: the ports are read
        /// from the file and handed to the base class, so it adds no ports and does not call
        /// RegisterAllPorts.
        /// </summary>
        [JsonConstructor]
        protected LiveFootPrintNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Runs when the node is placed from the library and builds the single output that
        /// BuildOutputAst fills through output index 0.
        /// </summary>
        public LiveFootPrintNodeModel()
        {
            var outPortData1 = new PortData(
                    "Polygons",
                    "Building FootPrints");
            // Output indices follow the order of OutPorts.Add, so this port is index 0.
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            // Called after the ports are added so the node registers the complete set.
            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.LiveFootPrint.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // The Func delegate is not invoked here; it only tells AstFactory which static method
            // and signature to call. With an empty argument list the generated DesignScript call
            // takes no arguments.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<List<Polygon>>(DynaMapsNodesFunctions.LiveFootPrint),
                new List<AssociativeNode>());
            // Binds the call result to the identifier of output 0, which is what downstream nodes
            // read.
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    /// <summary>
    /// Two outputs are built in the constructor, surfaces first and elevations second, and that
    /// order has to match the index expressions in BuildOutputAst.
    /// </summary>
    [NodeName("BuildingFootPrintSurfaces")]
    [NodeDescription("Outputs the foorprints of the buildings sent from the DynaMaps view extension as surfaces.")]
    [NodeCategory("DynaMaps.Live.Buildings")]
    [InPortNames()]
    [InPortTypes()]
    [InPortDescriptions()]
    [IsDesignScriptCompatible()]

    public class LiveFootPrintAsSurfaceNodeModel : NodeModel
    {
        /// <summary>
        /// On load both saved output ports come back through this constructor, so nothing is added
        /// again here.
        /// </summary>
        [JsonConstructor]
        protected LiveFootPrintAsSurfaceNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Adds the surface output at index 0 and the elevation output at index 1.
        /// </summary>
        public LiveFootPrintAsSurfaceNodeModel()
        {
            var outPortData1 = new PortData(
                    "Surfaces",
                    "Building FootPrints As Surfaces");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            // Added second, so it becomes output index 1 and receives element 1 of the returned
            // list.
            var outPortData2 = new PortData(
                    "Elevations",
                    "Building Elevations");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData2));

            // Registers both outputs together, once both exist.
            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.LiveFootPrintAsSurface and splits the returned pair over the two outputs.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // LiveFootPrintAsSurface returns a list of lists; BuildOutputAst reads its first entry
            // as the surfaces and its second as the elevations.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<List<List<object>>>(DynaMapsNodesFunctions.LiveFootPrintAsSurface),
                new List<AssociativeNode>());
            // The whole result is assigned to AstIdentifierForPreview first, and each output then
            // takes one element of it by index, so the function is called once rather than once
            // per output. For a result of [surfaces, elevations], output 0 gets surfaces and
            // output 1 gets elevations.
            return new[]
            {
                AstFactory.BuildAssignment(AstIdentifierForPreview, functionCall),
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildIndexExpression(AstIdentifierForPreview, AstFactory.BuildIntNode(0))),
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(1), AstFactory.BuildIndexExpression(AstIdentifierForPreview, AstFactory.BuildIntNode(1)))
            };
        }
    }

    /// <summary>
    /// A node with no inputs whose single output carries the topography points.
    /// </summary>
    [NodeName("TopoPoints")]
    [NodeDescription("Outputs topography points of the selected area in DynaMaps view extension.")]
    [NodeCategory("DynaMaps.Live.Topography")]
    [InPortNames()]
    [InPortTypes()]
    [InPortDescriptions()]
    [OutPortNames("Points")]
    [OutPortTypes("List< Autodesk.DesignScript.Geometry.Point>")]
    [OutPortDescriptions("Topography Points")]
    [IsDesignScriptCompatible()]
    public class LiveTopoPointsNodeModel : NodeModel
    {
        /// <summary>
        /// Restores the saved output port when a graph is loaded, without building or registering
        /// ports again.
        /// </summary>
        [JsonConstructor]
        protected LiveTopoPointsNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Builds the single points output when the node is first placed.
        /// </summary>
        public LiveTopoPointsNodeModel()
        {
            var outPortData1 = new PortData(
                    "Topo Points",
                    "Topography points of selected area");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.LiveTopoPoint.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // The delegate type Func<List<Point>> picks the parameterless LiveTopoPoint signature,
            // and the returned list is bound to output 0.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<List<Point>>(DynaMapsNodesFunctions.LiveTopoPoint),
                new List<AssociativeNode>());
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    [NodeName("TopoPolySurface")]
    [NodeDescription("Outputs topography mesh of the selected area in DynaMaps view extension.")]
    [NodeCategory("DynaMaps.Live.Topography")]
    [InPortNames()]
    [InPortTypes()]
    [InPortDescriptions()]
    [OutPortNames("PolySurface")]
    [OutPortTypes("List< Autodesk.DesignScript.Geometry.PolySurface>")]
    [OutPortDescriptions("Topography Polysurface")]
    [IsDesignScriptCompatible()]
    public class LiveTopoMeshNodeModel : NodeModel
    {
        /// <summary>
        /// Restores the saved polysurface output when a graph is loaded.
        /// </summary>
        [JsonConstructor]
        protected LiveTopoMeshNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Builds the single polysurface output when the node is first placed.
        /// </summary>
        public LiveTopoMeshNodeModel()
        {
            var outPortData1 = new PortData(
                    "Topo PolySurface",
                    "Topography Polysurface of selected area");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.LiveTopoPolySurface.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // Unlike the other live nodes, this call returns a single PolySurface rather than a
            // list, and output 0 takes it as is.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<PolySurface>(DynaMapsNodesFunctions.LiveTopoPolySurface),
                new List<AssociativeNode>());
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    /// <summary>
    /// The road-type filter comes from the node's own control rather than from an input port, so
    /// the node has no inputs.
    /// </summary>
    [NodeName("RoadsAsPolycurves")]
    [NodeDescription("Outputs roads of the selected type area in DynaMaps view extension as polycurves. Check out https://wiki.openstreetmap.org/wiki/Key:highway for informations about road types in OSM.")]
    [NodeCategory("DynaMaps.Live.Roads")]
    [InPortNames()]
    [InPortTypes()]
    [InPortDescriptions()]
    [OutPortNames("PolyCurves")]
    [OutPortTypes("List< Autodesk.DesignScript.Geometry.PolyCurve>")]
    [OutPortDescriptions("Roads as PolyCurves")]
    [IsDesignScriptCompatible()]
    public class LiveRoadsAsPolyCurvesNodeModel : NodeModel
    {
        /// <summary>
        /// Backing store for comboBoxValue, starting at "All", so a new node passes the string All
        /// to LiveRoadsAsPolycurves until the control sets another value.
        /// </summary>
        public object _ComboBoxValue = "All";
        /// <summary>
        /// On load the saved output port is restored through this constructor.
        /// </summary>
        [JsonConstructor]
        protected LiveRoadsAsPolyCurvesNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Exposed to the control that CustomizeView attaches with this model as its DataContext;
        /// the setter is the route by which a new road type reaches the model.
        /// </summary>
        public object comboBoxValue
        {
            get => _ComboBoxValue;

            set
            {
                _ComboBoxValue = value;
                // Raises change notification so anything bound to comboBoxValue sees the new
                // value, including when it is set from code.
                RaisePropertyChanged(nameof(comboBoxValue));
                // Marks the node as modified so Dynamo rebuilds its AST and runs it again. The
                // node has no input whose change would cause a rerun, so without this call a new
                // value would not reach the graph.
                OnNodeModified();
            }
        }
        /// <summary>
        /// Builds the single roads output when the node is first placed.
        /// </summary>
        public LiveRoadsAsPolyCurvesNodeModel()
        {
            var outPortData1 = new PortData(
                    "Roads PolyCurves",
                    "Roads of selected type and area");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.LiveRoadsAsPolycurves with the road types picked in the control.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // The current value is written into the AST as a string literal, so the call sees the
            // value it had when the AST was built. The as cast turns any value that is not a
            // string into null before it reaches BuildStringNode.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<string, List<PolyCurve>>(DynaMapsNodesFunctions.LiveRoadsAsPolycurves),
                new List<AssociativeNode> { AstFactory.BuildStringNode(comboBoxValue as string) });
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    /// <summary>
    /// A node with no inputs that reads tree locations through LiveTrees.
    /// </summary>
    [NodeName("TreePoints")]
    [NodeDescription("Outputs trees of the selected area in DynaMaps view extension as points.")]
    [NodeCategory("DynaMaps.Live.Trees")]
    [InPortNames()]
    [InPortTypes()]
    [InPortDescriptions()]
    [OutPortNames("PolyCurves")]
    [OutPortTypes("List< Autodesk.DesignScript.Geometry.PolyCurve>")]
    [OutPortDescriptions("Trees as Points")]
    [IsDesignScriptCompatible()]
    public class LiveTreesNodeModel : NodeModel
    {
        /// <summary>
        /// Restores the saved tree output when a graph is loaded.
        /// </summary>
        [JsonConstructor]
        protected LiveTreesNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Builds the single tree output when the node is first placed.
        /// </summary>
        public LiveTreesNodeModel()
        {
            var outPortData1 = new PortData(
                    "Tree Points",
                    "Trees of selected area");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.LiveTrees.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // A parameterless call, and the returned point list goes straight to output 0.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<List<Point>>(DynaMapsNodesFunctions.LiveTrees),
                new List<AssociativeNode>());
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    /// <summary>
    /// Six inputs feed CleanRevitExtrusionDS by position, so the order of InPorts.Add in the
    /// constructor is its argument order.
    /// </summary>
    [NodeName("RevitBuildings")]
    [NodeDescription("Creates Revit buildings as clean extrusions.")]
    [NodeCategory("DynaMaps.Revit.BuildingGeometry")]
    [IsDesignScriptCompatible()]
    public class RevitBuildingsNodeModel : NodeModel
    {
        /// <summary>
        /// Loading a saved graph restores all six inputs and the output from the file.
        /// </summary>
        [JsonConstructor]
        protected RevitBuildingsNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Adds the inputs in the parameter order of CleanRevitExtrusionDS: footprint surface,
        /// elevation, category, topo surface, adjust flag and pad flag.
        /// </summary>
        public RevitBuildingsNodeModel()
        {

            var inPortData1 = new PortData(
                 "FootPrintSurface",
                 "DynaMaps obtained Building FootPrint surface");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData1));

            var inPortData2 = new PortData(
                 "BuildingElevation",
                 "DynaMaps obtained Building Elevation");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData2));

            // This input and the three after it are typed object in the delegate, so the
            // DesignScript call passes any value through for them.
            var inPortData3 = new PortData(
                 "Category",
                 "Category of elements once baked in Revit");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData3));

            var inPortData4 = new PortData(
                 "TopoSurface",
                 "DynaMaps obtained Topography as PolySurface");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData4));

            var inPortData5 = new PortData(
                 "AdjustToTopo?",
                 "Crop buildings so they fit the topo PolySurface");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData5));

            var inPortData6 = new PortData(
                 "GenerateBuildingPad?",
                 "Generates a building pad for the Revit building");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData6));

            var outPortData1 = new PortData(
                    "RevitBuildings",
                    "Revit Buildings as clean extrusions");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            // Registers all six inputs and the single output at once.
            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.CleanRevitExtrusionDS with the input ports in order.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // inputAstNodes arrive in port order, and passing the list unchanged makes port i the
            // i-th argument. The TopoSurface port, for example, is added fourth and so becomes the
            // fourth argument.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<Surface, double, object, object, object, object, object>(DynaMapsNodesFunctions.CleanRevitExtrusionDS),
                inputAstNodes);
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    /// <summary>
    /// Two inputs map to RoadsAsFlatSurface's two parameters, curves first and width second.
    /// </summary>
    [NodeName("RoadsAsSurface")]
    [NodeDescription("Creates a surface from DynaMaps generated Roads PolyCurves.")]
    [NodeCategory("DynaMaps.Utils.Roads")]
    [IsDesignScriptCompatible()]
    public class RoadsAsSurfaceNodeModel : NodeModel
    {
        /// <summary>
        /// Restores both inputs and the output from a saved graph.
        /// </summary>
        [JsonConstructor]
        protected RoadsAsSurfaceNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// Curves are added first and the width second, matching the delegate's PolyCurve[] and
        /// double parameters.
        /// </summary>
        public RoadsAsSurfaceNodeModel()
        {

            var inPortData1 = new PortData(
                 "Roads PolyCurves",
                 "DynaMaps obtained Roads Polycurves");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData1));

            var inPortData2 = new PortData(
                 "Roads Width",
                 "Width to apply to the roads");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData2));

           

            var outPortData1 = new PortData(
                    "Roads Surface",
                    "Roads As Surface");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.RoadsAsFlatSurface with the input ports in order.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // The width parameter is declared double, so the call expects a number there; the
            // resulting Geometry array goes to output 0.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<PolyCurve[], double, Geometry[]>(DynaMapsNodesFunctions.RoadsAsFlatSurface),
                inputAstNodes);
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    /// <summary>
    /// Takes the topo and the road surfaces and spreads a two-part result over two outputs.
    /// </summary>
    [NodeName("ProjectRoadsOnTopo")]
    [NodeDescription("Projects the roads surface onto the DynaMaps generated topo PolySurface.")]
    [NodeCategory("DynaMaps.Utils.Roads")]
    [IsDesignScriptCompatible()]
    public class ProjectRoadsOnTopoNodeModel : NodeModel
    {
        /// <summary>
        /// Restores both inputs and both outputs from a saved graph.
        /// </summary>
        [JsonConstructor]
        protected ProjectRoadsOnTopoNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// The topo is added before the roads to match ProjectRoadOnTopo's PolySurface and
        /// List&lt;Surface&gt; parameters, and the projected road output comes before the trimmed
        /// topo output.
        /// </summary>
        public ProjectRoadsOnTopoNodeModel()
        {

            var inPortData1 = new PortData(
                 "Topo PolySurface",
                 "DynaMaps obtained Topo as PolySurface");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData1));

            var inPortData2 = new PortData(
                 "Roads Surface",
                 "DynaMaps obtained Roads as Surface");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData2));



            var outPortData1 = new PortData(
                    "Projected Road",
                    "Projected road as PolySurface");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            // Added second, so it becomes output index 1 and receives element 1 of the returned
            // list of lists.
            var outPortData2 = new PortData(
                    "Trimmed Topo",
                    "Trimmed Topography as PolySurface");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData2));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.ProjectRoadOnTopo and splits the returned pair over the two outputs.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // ProjectRoadOnTopo returns a list of lists of PolySurface; its first entry is read as
            // the projected road and its second as the trimmed topo.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<PolySurface, List<Surface>, List<List<PolySurface>>>(DynaMapsNodesFunctions.ProjectRoadOnTopo),
                inputAstNodes);
            // Same pattern as the surface footprint node: one call is stored in the preview
            // identifier, and indexes 0 and 1 of it feed outputs 0 and 1.
            return new[]
            {
                AstFactory.BuildAssignment(AstIdentifierForPreview, functionCall),
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), AstFactory.BuildIndexExpression(AstIdentifierForPreview, AstFactory.BuildIntNode(0))),
                AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(1), AstFactory.BuildIndexExpression(AstIdentifierForPreview, AstFactory.BuildIntNode(1)))
            };
        }
    }

    [NodeName("TreeByPoints")]
    [NodeDescription("Creates Tree Geometry on DynaMaps obtaines tree point locations.")]
    [NodeCategory("DynaMaps.Utils.Trees")]
    [IsDesignScriptCompatible()]
    public class TreeByPointsNodeModel : NodeModel
    {
        /// <summary>
        /// Restores the saved input and output ports when a graph is loaded.
        /// </summary>
        [JsonConstructor]
        protected TreeByPointsNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// A single input whose value becomes the Point[] argument of TreeByPoints.
        /// </summary>
        public TreeByPointsNodeModel()
        {
            var inPortData1 = new PortData(
                 "Tree Points",
                 "DynaMaps obtained Tree Locations as Points");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData1));


            var outPortData1 = new PortData(
                    "Trees",
                    "Tree Geometry for visualization purposes");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.TreeByPoints with the input ports in order.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // The Tree Points input fills the Point[] parameter, and the List<Geometry> result
            // goes to output 0.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<Point[], List<Geometry>>(DynaMapsNodesFunctions.TreeByPoints),
                inputAstNodes);
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    /// <summary>
    /// Four inputs map to BuildingsOnTopo's four parameters in the order they are added.
    /// </summary>
    [NodeName("ProjectBuildingsOnTopo")]
    [NodeDescription("Creates Building Geometry from DynaMaps obtained data.")]
    [NodeCategory("DynaMaps.Utils.Buildings")]
    [IsDesignScriptCompatible()]
    public class ProjectBuildingsOnTopoNodeModel : NodeModel
    {
        /// <summary>
        /// Restores all four inputs and the output from a saved graph.
        /// </summary>
        [JsonConstructor]
        protected ProjectBuildingsOnTopoNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// The order is footprints, elevations, topo and crop flag, and the crop flag is typed
        /// object in the delegate.
        /// </summary>
        public ProjectBuildingsOnTopoNodeModel()
        {

            var inPortData1 = new PortData(
                 "FootPrint Surfaces",
                 "DynaMaps obtained building footprints as surfaces");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData1));

            var inPortData2 = new PortData(
                 "Building Elevations",
                 "DynaMaps obtained building elevations");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData2));

            var inPortData3 = new PortData(
                 "Topo Poly",
                 "DynaMaps obtained Topo as PolySurface");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData3));

            var inPortData4 = new PortData(
                 "CropToTopo?",
                 "Adjust buildings to the topography square? Default value : true");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData4));


            var outPortData1 = new PortData(
                    "Solids",
                    "Building Solids");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.BuildingsOnTopo with the input ports in order.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // Forwards the four inputs in port order; the List<Geometry[]> result goes unsplit to
            // output 0.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<List<Surface>, List<double>, PolySurface, object, List<Geometry[]>>(DynaMapsNodesFunctions.BuildingsOnTopo),
                inputAstNodes);
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

    [NodeName("RoadsAsSubregions")]
    [NodeDescription("Creates a subregion from DynaMaps generated Roads PolyCurves.")]
    [NodeCategory("DynaMaps.Revit.RoadsAsSubregions")]
    [IsDesignScriptCompatible()]
    public class RoadsAsSubregionsNodeModel : NodeModel
    {
        /// <summary>
        /// Restores the saved input and output ports when a graph is loaded.
        /// </summary>
        [JsonConstructor]
        protected RoadsAsSubregionsNodeModel(IEnumerable<PortModel> Inports, IEnumerable<PortModel> Outports)
          : base(Inports, Outports)
        {
        }
        /// <summary>
        /// A single input, forwarded as the only argument of subregionTest.
        /// </summary>
        public RoadsAsSubregionsNodeModel()
        {

            var inPortData1 = new PortData(
                 "Roads PolyCurves",
                 "DynaMaps obtained Roads Polycurves");
            InPorts.Add(
                new PortModel(PortType.Input, this, inPortData1));



            var outPortData1 = new PortData(
                    "Subregions",
                    "Roads As Surface");
            OutPorts.Add(
    new PortModel(PortType.Output, this, outPortData1));

            RegisterAllPorts();
        }

        /// <summary>
        /// Calls DynaMapsNodesFunctions.subregionTest with the input ports in order.
        /// </summary>
        public override IEnumerable<AssociativeNode> BuildOutputAst(List<AssociativeNode> inputAstNodes)
        {
            // The delegate declares one Surface parameter and an object result, and the single
            // input value is passed through inputAstNodes as that argument.
            var functionCall = AstFactory.BuildFunctionCall(
                new Func<Surface, object>(DynaMapsNodesFunctions.subregionTest),
                inputAstNodes);
            return new[] { AstFactory.BuildAssignment(GetAstIdentifierForOutputIndex(0), functionCall) };
        }
    }

}
namespace CyriTor.CyriTor
{
    /// <summary>
    /// Dynamo applies an INodeViewCustomization to the model type named in its generic argument
    /// when it builds that node's view; this one targets LiveFootPrintNodeModel, and the attribute
    /// keeps it out of the node library.
    /// </summary>
    [IsVisibleInDynamoLibrary(false)]
    public class DynaMapsNodesNodeView : INodeViewCustomization<LiveFootPrintNodeModel>
    {
        /// <summary>
        /// Runs once for each view created for a LiveFootPrintNodeModel.
        /// </summary>
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(LiveFootPrintNodeModel model, NodeView nodeView)
        {
            // Adding the control to inputGrid shows it inside the node body, and setting
            // DataContext to the model lets its bindings read the model's properties.
            var ui = new nodeUI(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        /// <summary>
        /// The customization holds nothing beyond the control it added to the view, so there is
        /// nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}


namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of LiveFootPrintAsSurfaceNodeModel.
    /// </summary>
    public class DynaMapsNodesNodeViewSurfaces : INodeViewCustomization<LiveFootPrintAsSurfaceNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(LiveFootPrintAsSurfaceNodeModel model, NodeView nodeView)
        {
            // The control goes into the node's input grid with the surface footprint model as its
            // DataContext.
            var ui = new nodeUIFootPrintAsSurface(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        /// <summary>
        /// Holds no resources, so disposal has nothing to do.
        /// </summary>
        public void Dispose()
        {
        }
    }
}


namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of LiveTopoPointsNodeModel.
    /// </summary>
    public class DynaMapsNodesNodeViewTopoPoints : INodeViewCustomization<LiveTopoPointsNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(LiveTopoPointsNodeModel model, NodeView nodeView)
        {
            // Placed in inputGrid and bound to the topo points model through DataContext.
            var ui = new nodeUILiveTopoPoints(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}


namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of LiveTopoMeshNodeModel.
    /// </summary>
    public class DynaMapsNodesNodeViewTopoMesh : INodeViewCustomization<LiveTopoMeshNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(LiveTopoMeshNodeModel model, NodeView nodeView)
        {
            // Placed in inputGrid and bound to the topo mesh model through DataContext.
            var ui = new nodeUILiveTopoMesh(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}


namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of LiveRoadsAsPolyCurvesNodeModel.
    /// </summary>
    public class DynaMapsNodesNodeViewRoadPolycurves : INodeViewCustomization<LiveRoadsAsPolyCurvesNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(LiveRoadsAsPolyCurvesNodeModel model, NodeView nodeView)
        {
            // With the roads model as DataContext, the control can reach comboBoxValue, whose
            // setter reruns the node.
            var ui = new nodeUILiveRoadsAsPolyCurves(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}


namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of LiveTreesNodeModel.
    /// </summary>
    public class DynaMapsNodesNodeViewTreePoints : INodeViewCustomization<LiveTreesNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(LiveTreesNodeModel model, NodeView nodeView)
        {
            // Placed in inputGrid and bound to the trees model through DataContext.
            var ui = new nodeUILiveTrees(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}


namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of RevitBuildingsNodeModel.
    /// </summary>
    public class DynaMapsNodesNodeViewRevitBuildings : INodeViewCustomization<RevitBuildingsNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(RevitBuildingsNodeModel model, NodeView nodeView)
        {
            // The control sits in the node body above the six input ports' logic, with the model
            // as DataContext.
            var ui = new nodeUIRevitBuildings(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}

namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of RoadsAsSurfaceNodeModel.
    /// </summary>
    public class DynaMapsNodesNodeRoadsAsSurface : INodeViewCustomization<RoadsAsSurfaceNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(RoadsAsSurfaceNodeModel model, NodeView nodeView)
        {
            // Placed in inputGrid and bound to the roads surface model through DataContext.
            var ui = new nodeUIRoadsAsSurfaces(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}

namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of ProjectRoadsOnTopoNodeModel.
    /// </summary>
    public class DynaMapsNodesProjectRoadsOnTopo : INodeViewCustomization<ProjectRoadsOnTopoNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(ProjectRoadsOnTopoNodeModel model, NodeView nodeView)
        {
            // Placed in inputGrid and bound to the projection model through DataContext.
            var ui = new nodeUIProjectRoadsOnTopo(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}

namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of TreeByPointsNodeModel.
    /// </summary>
    public class DynaMapsNodesTreeByPoints : INodeViewCustomization<TreeByPointsNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(TreeByPointsNodeModel model, NodeView nodeView)
        {
            // Placed in inputGrid and bound to the tree geometry model through DataContext.
            var ui = new nodeUITreeByPoints(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        public void Dispose()
        {
        }
    }
}

namespace CyriTor.CyriTor
{
    /// <summary>
    /// Attaches the XAML control to each view of ProjectBuildingsOnTopoNodeModel.
    /// </summary>
    public class DynaMapsNodesProjectBuildingsOnTopo : INodeViewCustomization<ProjectBuildingsOnTopoNodeModel>
    {
        [IsVisibleInDynamoLibrary(false)]
        public void CustomizeView(ProjectBuildingsOnTopoNodeModel model, NodeView nodeView)
        {
            // Placed in inputGrid and bound to the buildings-on-topo model through DataContext.
            var ui = new nodeUIProjectBuildingsOnTopo(); // defined in Xaml
            nodeView.inputGrid.Children.Add(ui);
            ui.DataContext = model;
        }
        /// <summary>
        /// Holds no resources, so disposal has nothing to do.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

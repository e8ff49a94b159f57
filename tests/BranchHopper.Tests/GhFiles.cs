/*
 * Builds a GH_Archive chunk tree on each call to Build, reading the public fields as they are at
 * that moment, so a test sets fields in an initializer and then calls Build, Bytes or Save. The
 * root gets a Definition chunk with header, properties, libraries and objects, plus a Thumbnail
 * chunk. Objects are added through Object, which numbers them with a shared counter, and are then
 * filled by Param, VariableParams and PersistentNumber. Bytes serializes a fresh build to binary,
 * Save writes those bytes to a file, and TempFolder gives each caller a new folder.
 */
using System.Drawing;
using GH_IO.Serialization;

namespace BranchHopper.Tests
{
    /// <summary>
    /// Builds a small Grasshopper definition in Grasshopper's own chunk layout through the GH_IO stand-in:
    /// a slider and a panel (a double array among its display properties) feeding an Addition, a wire from the
    /// Addition to a Negative, a Number param with persistent data, a V7 Python and a V8 C# script component.
    /// Fields describe the edits tests make.
    /// </summary>
    internal class Sample
    {
        /// <summary>
        /// Instance ids, one per object and per param, all made by G. The Extra ids appear in the
        /// archive only when WithExtra is set.
        /// </summary>
        public static readonly Guid Slider = G(1), Panel = G(2), Add = G(3), AddA = G(4), AddB = G(5), AddR = G(6),
            Neg = G(7), NegX = G(8), NegY = G(9), Number = G(10), Py = G(11), PyX = G(12), PyA = G(13),
            Cs = G(14), CsX = G(15), CsA = G(16), Extra = G(17), ExtraX = G(18), ExtraY = G(19);

        /// <summary>
        /// Type ids, written to each object's GUID item. The addition, negative and number types
        /// use G values and the rest are fixed literals; Extra reuses NegativeType.
        /// </summary>
        public static readonly Guid SliderType = new("57da07bd-ecab-415d-9d86-af36d7073abc"), PanelType = new("59e0b89a-e487-49f8-bab8-b5bab16be14c"),
            AdditionType = G(100), NegativeType = G(101), NumberType = G(102), PythonType = new("410755b1-224a-4c1e-a407-bf32fb45ea7e"),
            CSharpType = new("b6ba1144-02d6-4a2d-b53c-ec62e290eeb7");

        public double SliderValue = 5;
        public double SliderMax = 10;
        /// <summary>
        /// When true, input A gets two sources in the order Panel then Slider, instead of Slider
        /// alone.
        /// </summary>
        public bool PanelFirstIntoA;
        /// <summary>
        /// The X position of the Addition object; its params are placed relative to it.
        /// </summary>
        public float AddX = 100;
        public bool WithNegative = true;
        /// <summary>
        /// Adds an eighth object wired from the Addition's output, so that output then feeds two
        /// inputs.
        /// </summary>
        public bool WithExtra;
        public bool WireAddToNeg = true;
        public bool WirePanelToAdd = true;
        public double NumberValue = 1;
        public string PythonScript = "a = x";
        public string CSharpScript = "A = x;";

        /// <summary>
        /// Puts n in the last group, zero-padded to 12 digits: G(14) gives
        /// 00000000-0000-0000-0000-000000000014.
        /// </summary>
        private static Guid G(int n) => new($"00000000-0000-0000-0000-{n:D12}");

        /// <summary>
        /// An index of -1 means an unindexed child. Repeated children such as Object, Branch or
        /// Item pass their position instead.
        /// </summary>
        private static GH_Chunk Child(GH_Chunk parent, string name, int index = -1) => (GH_Chunk)parent.CreateChunk(name, index);

        /// <summary>
        /// The pivot is the centre of the bounds: x 0, y 100 at 60×40 gives a pivot at (30, 120).
        /// </summary>
        private static void Attributes(GH_Chunk owner, float x, float y, float width = 40, float height = 20)
        {
            var attributes = Child(owner, "Attributes");
            attributes.SetDrawingRectangleF("Bounds", -1, new RectangleF(x, y, width, height));
            attributes.SetDrawingPointF("Pivot", -1, new PointF(x + width / 2, y + height / 2));
        }

        private static void Names(GH_Chunk chunk, Guid id, string name)
        {
            chunk.SetGuid("InstanceGuid", -1, id);
            chunk.SetString("Name", -1, name);
            // The nickname is the first character, so "Addition" becomes "A"; an empty name would
            // make Substring throw.
            chunk.SetString("NickName", -1, name.Substring(0, 1));
            chunk.SetString("Description", -1, name + " description");
        }

        /// <summary>
        /// SourceCount is written first, then one Source item per entry under its array index. An
        /// empty array writes a count of 0 and no items.
        /// </summary>
        private static void Sources(GH_Chunk param, Guid[] sources)
        {
            param.SetInt32("SourceCount", -1, sources.Length);
            for (var i = 0; i < sources.Length; i++)
            {
                param.SetGuid("Source", i, sources[i]);
            }
        }

        /// <summary>
        /// Writes one branch with path {0} holding one item of type Number; both counts are fixed
        /// at 1.
        /// </summary>
        private static void PersistentNumber(GH_Chunk owner, double value)
        {
            var data = Child(owner, "PersistentData");
            data.SetInt32("Count", -1, 1);
            var branch = Child(data, "Branch", 0);
            branch.SetInt32("Count", -1, 1);
            branch.SetString("Path", -1, "{0}");
            var item = Child(branch, "Item", 0);
            item.SetString("TypeName", -1, "Number");
            item.SetDouble("number", -1, value);
        }

        /// <summary>
        /// count is the shared object counter: each call uses its current value as the Object index
        /// and then increments it, so Build can write the total at the end. The outer chunk carries
        /// the type and name, and the returned Container carries the instance data, so callers add
        /// params and data to the container.
        /// </summary>
        private GH_Chunk Object(GH_Chunk objects, ref int count, Guid type, Guid id, string name, float x, float y)
        {
            var obj = Child(objects, "Object", count++);
            obj.SetGuid("GUID", -1, type);
            obj.SetString("Name", -1, name);
            var container = Child(obj, "Container");
            Names(container, id, name);
            Attributes(container, x, y, 60, 40);
            return container;
        }

        private static void Param(GH_Chunk container, string kind, int index, Guid id, string name, float x, float y, params Guid[] sources)
        {
            var param = Child(container, kind, index);
            Names(param, id, name);
            param.SetBoolean("Optional", -1, false);
            // Matches both "param_output" and "OutputParam", because the capital or lower-case O
            // is left out of the search; only outputs get an Access item.
            if (kind.Contains("utput"))
            {
                param.SetInt32("Access", -1, 0);
            }
            Sources(param, sources);
            Attributes(param, x, y, 10, 10);
        }

        /// <summary>
        /// Both script components get one input named x, always wired from the Number param, and
        /// one output named a placed 50 units to its right. The InputId and OutputId items are
        /// G(200) and G(201) for both components.
        /// </summary>
        private static void VariableParams(GH_Chunk container, Guid inputId, Guid outputId, float x, float y)
        {
            var parameters = Child(container, "ParameterData");
            parameters.SetInt32("InputCount", -1, 1);
            parameters.SetInt32("OutputCount", -1, 1);
            parameters.SetGuid("InputId", 0, G(200));
            parameters.SetGuid("OutputId", 0, G(201));
            Param(parameters, "InputParam", 0, inputId, "x", x, y + 5, Number);
            Param(parameters, "OutputParam", 0, outputId, "a", x + 50, y + 5);
        }

        /// <summary>
        /// Chunks are added in the order of the layout: header, properties, layout, libraries, then
        /// objects. Defaults give seven objects (slider, panel, addition, negative, number, Python,
        /// C#); WithNegative false makes six, and WithExtra true adds one.
        /// </summary>
        public GH_Archive Build()
        {
            var archive = new GH_Archive();
            archive.CreateNewRoot(true);
            var definition = Child(archive.GetRootNode, "Definition");

            var header = Child(definition, "DocumentHeader");
            header.SetGuid("DocumentID", -1, G(999));
            header.SetString("Preview", -1, "Shaded");
            header.SetInt32("PreviewMeshType", -1, 1);
            header.SetDrawingColor("PreviewNormal", -1, Color.Red);
            header.SetDrawingColor("PreviewSelected", -1, Color.Green);

            var properties = Child(definition, "DefinitionProperties");
            properties.SetDate("Date", -1, new DateTime(2024, 5, 1, 12, 0, 0));
            properties.SetString("Description", -1, "A sample definition");
            properties.SetString("Name", -1, "sample.gh");
            var revisions = Child(properties, "Revisions");
            revisions.SetInt32("RevisionCount", -1, 1);
            var revision = Child(revisions, "Revision", 0);
            revision.SetString("Content", -1, "first");
            revision.SetDate("Date", -1, new DateTime(2024, 4, 1));
            var projection = Child(properties, "Projection");
            projection.SetDrawingPoint("Target", -1, new Point(10, 20));
            projection.SetSingle("Zoom", -1, 1.5f);
            var views = Child(properties, "Views");
            views.SetInt32("ViewCount", -1, 1);
            var view = Child(views, "View", 0);
            view.SetDrawingPointF("Anchor", -1, new PointF(1, 2));
            view.SetBoolean("AnchorIsTarget", -1, true);
            view.SetString("Name", -1, "Overview");
            view.SetSingle("Zoom", -1, 0.5f);

            Child(definition, "RcpLayout").SetInt32("GroupCount", -1, 2);
            var libraries = Child(definition, "GHALibraries");
            libraries.SetInt32("Count", -1, 1);
            var library = Child(libraries, "Library", 0);
            library.SetString("Name", -1, "Sample Tools");
            library.SetGuid("Id", -1, G(300));

            var objects = Child(definition, "DefinitionObjects");
            var count = 0;

            var slider = Object(objects, ref count, SliderType, Slider, "Slider", 0, 0);
            var sliderData = Child(slider, "Slider");
            sliderData.SetDouble("Value", -1, SliderValue);
            sliderData.SetDouble("Min", -1, 0);
            sliderData.SetDouble("Max", -1, SliderMax);

            var panel = Object(objects, ref count, PanelType, Panel, "Panel", 0, 100);
            panel.SetString("UserText", -1, "2");
            var panelProperties = Child(panel, "PanelProperties");
            panelProperties.SetBoolean("Multiline", -1, true);
            panelProperties.SetDoubleArray("Margins", -1, new[] { 2.0, 4.0 });

            var add = Object(objects, ref count, AdditionType, Add, "Addition", AddX, 50);
            // With the default false, A gets the slider alone.
            Param(add, "param_input", 0, AddA, "A", AddX, 55, PanelFirstIntoA ? new[] { Panel, Slider } : new[] { Slider });
            // With WirePanelToAdd false, B is written with a source count of 0.
            Param(add, "param_input", 1, AddB, "B", AddX, 75, WirePanelToAdd ? new[] { Panel } : new Guid[0]);
            Param(add, "param_output", 0, AddR, "Result", AddX + 50, 65);

            if (WithNegative)
            {
                var neg = Object(objects, ref count, NegativeType, Neg, "Negative", 300, 50);
                // The negative object exists only with WithNegative, and its input has no source
                // when WireAddToNeg is false.
                Param(neg, "param_input", 0, NegX, "Value", 300, 55, WireAddToNeg ? new[] { AddR } : new Guid[0]);
                Param(neg, "param_output", 0, NegY, "Result", 350, 55);
            }

            var number = Object(objects, ref count, NumberType, Number, "Number", 0, 200);
            // Unlike the params inside components, the Number object keeps Optional, its source
            // count of 0 and its data on its own container.
            number.SetBoolean("Optional", -1, false);
            Sources(number, new Guid[0]);
            PersistentNumber(number, NumberValue);

            var python = Object(objects, ref count, PythonType, Py, "Python Script", 100, 200);
            // The Python text is stored as is; the C# text below is stored as base64 of its UTF-8
            // bytes.
            python.SetString("CodeInput", -1, PythonScript);
            VariableParams(python, PyX, PyA, 100, 200);

            var csharp = Object(objects, ref count, CSharpType, Cs, "C# Script", 100, 300);
            VariableParams(csharp, CsX, CsA, 100, 300);
            var script = Child(csharp, "Script");
            script.SetString("Text", -1, Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(CSharpScript)));
            script.SetString("Title", -1, "C#");
            var language = Child(script, "LanguageSpec");
            language.SetString("Taxon", -1, "*.*.csharp");
            language.SetString("Version", -1, "9.*");

            if (WithExtra)
            {
                var extra = Object(objects, ref count, NegativeType, Extra, "Extra", 300, 150);
                // Extra is wired from AddR, the same output that feeds the negative's input.
                Param(extra, "param_input", 0, ExtraX, "Value", 300, 155, AddR);
                Param(extra, "param_output", 0, ExtraY, "Result", 350, 155);
            }

            // Written after all objects so that it equals the final counter.
            objects.SetInt32("ObjectCount", -1, count);
            // The thumbnail sits under the root as a sibling of Definition, as a blank 4×3 bitmap.
            Child(archive.GetRootNode, "Thumbnail").SetDrawingBitmap("Thumbnail", -1, new Bitmap(4, 3));
            return archive;
        }

        /// <summary>
        /// Builds anew on each call, so field changes made after an earlier call show up.
        /// </summary>
        public byte[] Bytes() => Build().Serialize_Binary();

        public string Save(string path)
        {
            // The folder may not exist yet; the path is returned so callers can chain the call.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, Bytes());
            return path;
        }

        public static string TempFolder()
        {
            // A GUID in "N" form (32 hex digits) names a new folder under the temp path on every
            // call.
            var path = Path.Combine(Path.GetTempPath(), "bh-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}

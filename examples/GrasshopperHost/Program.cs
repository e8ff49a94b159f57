// The host's part of a Grasshopper session, played through the Rhino and Grasshopper stand-ins: Grasshopper's editor
// comes up, loads the plug-in assembly, opens the .gh file given on the command line, and Rhino's "Grasshopper" command ends.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino;

namespace GrasshopperHost
{
    internal static class Program
    {
        private const string PLUGIN_ASSEMBLY = "SELNEVO.RhinoIntegration.Core.dll";

        [STAThread]
        private static int Main(string[] args)
        {
            Instances.ShowDocumentEditor();

            Type[] types;
            try
            {
                types = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PLUGIN_ASSEMBLY)).GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // The plug-in's WPF types do not load under Mono; the others do.
                types = e.Types;
            }

            foreach (var loader in types.Where(t => t != null && typeof(GH_AssemblyPriority).IsAssignableFrom(t) && !t.IsAbstract))
            {
                ((GH_AssemblyPriority)Activator.CreateInstance(loader)).PriorityLoad();
            }

            if (args.Length > 0 && Instances.DocumentServer.AddDocument(Path.GetFullPath(args[0]), true) == null)
            {
                Console.Error.WriteLine($"Cannot open {args[0]}");
                return 1;
            }

            RhinoApp.RunScript("_Grasshopper", false);
            Application.DoEvents();
            return 0;
        }
    }
}

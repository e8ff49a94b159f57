/*
 * Hooks the current AppDomain's assembly and type resolution events on construction and unhooks
 * them on Dispose. Assembly requests whose name contains "git2" are loaded from a file under a
 * runtimes folder next to this assembly. Dispose is an explicit interface implementation, so it is
 * reached only through IDisposable, for example in a using block.
 */
using System;
using System.IO;
using System.Reflection;

namespace GHGit.Core.Utilities
{
    /// <summary>
    /// Provides a mechanism to manually load assemblies that resides in a child folder of this assembly location.
    /// </summary>
    public class AssemblyResolver : IDisposable
    {
        public AssemblyResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.TypeResolve += CurrentDomain_TypeResolve;
        }


        private Assembly CurrentDomain_TypeResolve(object sender, ResolveEventArgs args)
        {
            // Resource lookups are declined at once by returning null.
            if (args.Name.Contains("resources")) return null;

            Assembly assm = null;

            if (args.RequestingAssembly?.FullName.ToLower().Contains("git2") == true)
            {
                var binFolder = new FileInfo(Assembly.GetExecutingAssembly().Location);
                var assmPath = Path.Combine(binFolder.DirectoryName, "git2-3f4182d.dll");
            }
            return assm;
        }

        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly assm = null;

            // Other requests return null, which leaves the request unresolved.
            if (args.Name.Contains("git2"))
            {
                var binFolder = new FileInfo(Assembly.GetExecutingAssembly().Location);
                // The path is built from the folder of the executing assembly, not from the
                // current working directory.
                var assmPath = Path.Combine(binFolder.DirectoryName, "runtimes\\win-x64\\native\\git2-3f4182d.dll");
                assm = Assembly.LoadFrom(assmPath);
            }


            return assm;
        }

        void IDisposable.Dispose()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.TypeResolve -= CurrentDomain_TypeResolve;
        }
    }
}

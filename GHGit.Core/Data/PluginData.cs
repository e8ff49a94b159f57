using System;

namespace GHGit.Core.Data
{
    /// <summary>
    /// Identifies a plugin by name, version, author, id and assembly.
    /// </summary>
    public class PluginData
    {
        /// <summary>
        /// The name of the Plugin.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The version of the Plugin.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The author of the plugin.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// The identifier of the plugin.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The name of the assembly.
        /// </summary>
        public string AssemblyName { get; set; }

        /// <summary>
        /// The version of the assembly.
        /// </summary>
        public string AssemblyVersion { get; set; }

        /// <summary>
        /// Equal only when all six fields match; strings compare by value, and two nulls count as
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PluginData Comp)) { return false; }

            if (Comp.Name == this.Name
                && Comp.Version == this.Version
                && Comp.Author == this.Author
                && Comp.Id == this.Id
                && Comp.AssemblyName == this.AssemblyName
                && Comp.AssemblyVersion == this.AssemblyVersion)
            {
                return true;
            }

            return false;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>net48 lacks this attribute; the compiler only needs its name.</summary>
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace BranchHopper.Tests
{
    /// <summary>
    /// Points the user's application-data folder (settings, logs) at a temporary folder before any test runs:
    /// under Mono, Environment.SpecialFolder.ApplicationData follows $XDG_CONFIG_HOME.
    /// </summary>
    internal static class AppData
    {
        /// <summary>
        /// The attribute makes this run when the test module loads, before any test type is used. A
        /// new Guid folder per run keeps runs from sharing settings or logs.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseTemporaryFolder() =>
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "bh-tests", Guid.NewGuid().ToString("N"), "config"));
    }
}

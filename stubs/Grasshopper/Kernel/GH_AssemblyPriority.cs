// Stand-in for McNeel's Grasshopper (host program, not available here): the loader type of a plug-in assembly; when
// Grasshopper loads a plug-in assembly it creates each of its GH_AssemblyPriority types and calls PriorityLoad.
namespace Grasshopper.Kernel
{
    public enum GH_LoadingInstruction
    {
        Proceed,
        Abort
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }
}

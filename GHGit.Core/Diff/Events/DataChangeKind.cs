/*
 * The change to a data entry; ApplyDataEntry removes the key on Deleted and otherwise sets it.
 */
namespace GHGit.Core.Diff.Events
{
    public enum DataChangeKind
    {
        Added,
        Changed,
        Deleted
    }
}

/*
 * Kinds of change that an IDiffEvent reports through EventType, spanning component placement and
 * naming, wiring, stored data, layout, params and script text.
 */
namespace GHGit.Core.Diff.Events
{
    public enum DiffEventType
    {
        ComponentAdded,
        ComponentRemoved,
        ComponentMoved,
        ComponentChanged,
        ComponentNameChanged,
        ComponentNickNameChanged,
        ConnectionAdded,
        ConnectionRemoved,
        PersistentDataChanged,
        DataChanged,
        MetaDataChanged,
        LayoutChanged,
        ParamAdded,
        ParamListModified,
        ScriptingComponentScriptChanged
    }
}

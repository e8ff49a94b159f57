/*
 * Event data carrying the diff event that was removed, with a handler delegate; Event is set only
 * by the constructor.
 */
namespace SELNEVO.DiffUI.Core.Events
{
    public class DiffEventRemovedEvent : System.EventArgs
    {
        public GHGit.Core.Diff.Events.IDiffEvent Event { get; private set; }

        public DiffEventRemovedEvent(GHGit.Core.Diff.Events.IDiffEvent @event)
        {
            Event = @event;
        }

        public delegate void DiffEventRemovedEventHandler(object sender, DiffEventRemovedEvent args);
    }
}

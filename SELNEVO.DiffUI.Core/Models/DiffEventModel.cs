/*
 * Wraps one diff event for list display, exposing its type, a name and an icon picked from
 * embedded resources by event type. Data, layout and component changes share the data_changed
 * icon. Types not listed keep the array allocated at the field. Name is the enum member's name and
 * can be overridden by subclasses.
 */
using GHGit.Core.Diff.Events;
using SELNEVO.DiffUI.Core.Properties;

namespace SELNEVO.DiffUI.Core.Models
{
    public class DiffEventModel : ModelBase
    {
        protected readonly IDiffEvent _diffEvent;
        /// <summary>
        /// The constructor replaces this with a resource array for each listed event type.
        /// </summary>
        private byte[] _icon = new byte[256];

        public DiffEventModel(IDiffEvent diffEvent)
        {
            _diffEvent = diffEvent;

            switch (diffEvent.EventType)
            {
                case DiffEventType.ComponentMoved:
                    _icon = Resources.component_moved;
                    break;
                case DiffEventType.ComponentAdded:
                    _icon = Resources.component_added;
                    break;
                case DiffEventType.ComponentRemoved:
                    _icon = Resources.component_removed;
                    break;
                case DiffEventType.ConnectionAdded:
                    _icon = Resources.connection_added;
                    break;
                case DiffEventType.ConnectionRemoved:
                    _icon = Resources.connection_removed;
                    break;
                case DiffEventType.DataChanged:
                    _icon = Resources.data_changed;
                    break;
                case DiffEventType.LayoutChanged:
                    _icon = Resources.data_changed;
                    break;
                case DiffEventType.ComponentChanged:
                    _icon = Resources.data_changed;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The base label is the enum name, for example "ComponentMoved".
        /// </summary>
        public virtual string Name => EventType.ToString();
        public IDiffEvent DiffEvent => _diffEvent;
        public DiffEventType EventType => this._diffEvent.EventType;
        public byte[] Icon => _icon;        
    }
}

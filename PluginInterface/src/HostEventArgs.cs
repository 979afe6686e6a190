using System;

namespace PluginInterface
{
    /// <summary>
    /// The event id is unset until SetEventID is called, so a fresh instance reports NONE.
    /// </summary>
    public class HostEventArgs : EventArgs
    {
        //Event id allow multiple subscribe to the same event
        private HostEventID m_EventId;
        public HostEventArgs()
        {

        }
        public void SetEventID(HostEventID id)
        {
            m_EventId = id;
        }
        public HostEventID GetEventID()
        {
            return m_EventId;
        }
    }
}

// Stands in for the ddfplus market data client, which can't be had. Only the types the code still
// names are here; nothing in the program creates a client or raises these events.
using System;

namespace ddfplus
{
    public class Client
    {
        public class NewTimestampEventArgs : EventArgs
        {
            public NewTimestampEventArgs(DateTime timestamp)
            {
                Timestamp = timestamp;
            }

            public DateTime Timestamp { get; private set; }
        }
    }
}

namespace ddfplus.Net
{
    public enum Status
    {
        DISCONNECTED,
        CONNECTING,
        CONNECTED,
        DISCONNECTING,
        RETRY,
        MAX
    }

    public class StatusChangeEventArgs : EventArgs
    {
        public StatusChangeEventArgs(Status newStatus)
        {
            NewStatus = newStatus;
        }

        public Status NewStatus { get; private set; }
    }
}

/*
 * Holds a command as deserialized from the query JSON; the controller requires its id, name and
 * data to be set.
 */
using System;

namespace Velrilix.Library.CommandQueue
{
    [Serializable]
    public class QueuedCommand
    {
        public string id;
        public string name;
        public object data;
        public bool multi_user;
    }
}

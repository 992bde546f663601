/*
 * Event arguments that carry an optional result object, a flag telling whether a result was
 * supplied, and an array of MessageText handlers, each starting empty or unset.
 */
namespace Battle
{
    public class ResultEventArgs : System.EventArgs
    {
        private object result = null;
        private bool hasResult = false;
        /// <summary>
        /// Starts as an empty array, so Handlers reads as zero items rather than null until
        /// assigned.
        /// </summary>
        private MessageText[] handlers = new MessageText [0];
        public ResultEventArgs()
        {
        }
        public object Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
                // Any assignment, even null, marks a result as present; setting HasResult false
                // later keeps the stored object.
                HasResult = true;
            }
        }
        public bool HasResult
        {
            get
            {
                return hasResult;
            }
            set
            {
                hasResult = value;
            }
        }
        public MessageText[] Handlers
        {
            get
            {
                return handlers;
            }
            set
            {
                handlers = value;
            }
        }
    }
}

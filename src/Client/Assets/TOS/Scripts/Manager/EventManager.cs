namespace TOS
{
    // Only its EventType is named (by an alias in FixedTimeRewardManager); no event kinds are used yet.
    public class EventManager
    {
        /// <summary>
        /// It is empty, so no value of this type names an event.
        /// </summary>
        public enum EventType
        {
        }
    }
}

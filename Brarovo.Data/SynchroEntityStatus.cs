/*
 * Defines a closed set of synchronization outcomes as an enum-like class whose only instances are
 * the seven static fields, since the constructor is private. Each instance holds its string value,
 * a localization resource key built from that value, and an integer priority. Parse turns a stored
 * string back into the shared instance, and VALUES lists every instance. Because Parse and VALUES
 * name each status by hand, adding a status means updating the field list, Parse and VALUES
 * together.
 */
namespace Brarovo.Data
{
    /// <summary>
    /// Last outcome of synchronization.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("SynchroEntityStatus")]
    [Brarovo.Framework.Data.EnumClassAttribute()]
    public class SynchroEntityStatus : Brarovo.Common.Localization.LocalizableName<SynchroEntityStatus>
    {
        /// <summary>
        /// FAILED and FORCED get priority 1 and the other five get 0, so priority alone cannot tell
        /// apart statuses in the same group.
        /// </summary>
        private readonly int priority;
        
        private readonly string __value;
        
        private readonly string __nameResId;
        
        private SynchroEntityStatus(string __value, int priority)
        {
            this.__value = __value;
            // The key is the fixed prefix plus the value, so FAILED gets
            // "SYNCHROENTITYSTATUS_NAME_FAILED".
            this.__nameResId = ("SYNCHROENTITYSTATUS_NAME_" + __value);
            this.priority = priority;
        }
        
        /// <summary>
        /// Synchroniztaion without error.
        /// </summary>
        public static readonly SynchroEntityStatus SUCCESS = new SynchroEntityStatus("SUCCESS", 0);
        
        /// <summary>
        /// Synchroniztaion completed with error.
        /// </summary>
        public static readonly SynchroEntityStatus FAILED = new SynchroEntityStatus("FAILED", 1);
        
        /// <summary>
        /// Synchronization was missed.
        /// </summary>
        public static readonly SynchroEntityStatus MISSED = new SynchroEntityStatus("MISSED", 0);
        
        /// <summary>
        /// Scheduled synchronization was missed.
        /// </summary>
        public static readonly SynchroEntityStatus SCHEDULE_MISSED = new SynchroEntityStatus("SCHEDULE_MISSED", 0);
        
        /// <summary>
        /// The server cannot be connected.
        /// </summary>
        public static readonly SynchroEntityStatus DISCONNECTED = new SynchroEntityStatus("DISCONNECTED", 0);
        
        /// <summary>
        /// No data.
        /// </summary>
        public static readonly SynchroEntityStatus NODATA = new SynchroEntityStatus("NODATA", 0);
        
        /// <summary>
        /// Forced synchronization.
        /// </summary>
        public static readonly SynchroEntityStatus FORCED = new SynchroEntityStatus("FORCED", 1);
        
        /// <summary>
        /// Matching is exact and case-sensitive. Any other string, such as "failed", or null falls
        /// to the default branch and throws ArgumentException. A match returns the shared static
        /// instance, so reference equality with the fields holds.
        /// </summary>
        public static SynchroEntityStatus Parse(string value)
        {
            switch (value)
            {
                    case "SUCCESS":
                    return SUCCESS;
                    case "FAILED":
                    return FAILED;
                    case "MISSED":
                    return MISSED;
                    case "SCHEDULE_MISSED":
                    return SCHEDULE_MISSED;
                    case "DISCONNECTED":
                    return DISCONNECTED;
                    case "NODATA":
                    return NODATA;
                    case "FORCED":
                    return FORCED;
                default:
                    throw new System.ArgumentException("Undefined enum constant:" + value);
            }
        }
        
        public static SynchroEntityStatus[] VALUES
        {
            get
            {
                // A new array is built on each call, so changing it does not affect other callers.
                // The order is the declaration order.
                return new SynchroEntityStatus[7] {
                        SUCCESS,
                        FAILED,
                        MISSED,
                        SCHEDULE_MISSED,
                        DISCONNECTED,
                        NODATA,
                        FORCED};
            }
        }
        
        /// <summary>
        /// Parse(x._Value) returns x itself, so this string is what should be stored.
        /// </summary>
        public string _Value
        {
            get
            {
                return this.__value;
            }
        }
        
        /// <summary>
        /// Returns the key computed once in the constructor, and the base class uses it to look up
        /// the display name.
        /// </summary>
        public override string NameResId
        {
            get
            {
                return this.__nameResId;
            }
        }
        
        public int Priority
        {
            get
            {
                return this.priority;
            }
        }
    }
}

namespace Brarovo.Framework.Common
{
    /// <summary>Event data of one value, with a result the handlers set.</summary>
    public class EventArgsWithResult<T, TResult> : EventArgs<T>
    {
        public EventArgsWithResult(T value)
            : base(value)
        {
        }

        public TResult Result { get; set; }
    }
}

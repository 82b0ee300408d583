namespace Brarovo.Framework.Common.CardProcessor
{
    /// <summary>A waiter key lock and the patterns of its key-in and key-out messages.</summary>
    public sealed class WaiterLockDevice : ReaderDevice
    {
        public string WaiterLockKeyInsertedPattern { get; set; }

        public string WaiterLockKeyRemovedPattern { get; set; }
    }
}

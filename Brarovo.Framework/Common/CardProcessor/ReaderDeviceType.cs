namespace Brarovo.Framework.Common.CardProcessor
{
    public enum ReaderDeviceType
    {
        /// <summary>A card reader that types into the keyboard input.</summary>
        KeyboardPos,

        /// <summary>A card reader with a native (OPOS) driver.</summary>
        NativePos,

        BarcodeScanner,

        /// <summary>A waiter key lock on a port.</summary>
        WaiterLockPort
    }
}

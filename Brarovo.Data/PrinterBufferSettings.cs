/*
 * Printer buffer limits behind IPrinterBufferSettings: an on/off flag and a nullable maximum size.
 * The parameterless constructor and CreateDefault both give a disabled buffer with size 0, not
 * null, so a null MaxBufferSize comes only from the setter.
 */
using Brarovo.Framework.Data;
using Guid = System.Guid;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;

namespace Brarovo.Data
{
    [DataClass("PrinterBufferSettings")]
    public class PrinterBufferSettings : IPrinterBufferSettings
    {
        [HasDefaultValue]
        bool bufferControlEnabled;
        public bool BufferControlEnabled
        {
            get { return bufferControlEnabled; }
            set { bufferControlEnabled = value; }
        }
        /// <summary>
        /// Nullable, although both constructors store a number here.
        /// </summary>
        int? maxBufferSize;
        public int? MaxBufferSize
        {
            get { return maxBufferSize; }
            set { maxBufferSize = value; }
        }
        #region Constructors
        public PrinterBufferSettings()
        {
            BufferControlEnabled = false;
            MaxBufferSize = 0;
        }

        public PrinterBufferSettings(bool bufferControlEnabled, int maxBufferSize)
        {
            BufferControlEnabled = bufferControlEnabled;
            MaxBufferSize = maxBufferSize;
        }

        #endregion

        /// <summary>
        /// Builds a new instance on each call, with control off and size 0.
        /// </summary>
        public static PrinterBufferSettings CreateDefault()
        {
            return new PrinterBufferSettings();
        }
    }
}

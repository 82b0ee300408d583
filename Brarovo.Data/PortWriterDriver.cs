using System;
using System.ServiceModel.Description;
using Brarovo.Framework.Attributes.Print;
using Brarovo.Framework.Common.Print;
using Brarovo.Framework.Common.Print.VirtualTape.Drivers;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Abstract base for drivers that write raw bytes to a port; only width in dots comes from the
    /// page settings.
    /// </summary>
    public abstract partial class PortWriterDriver : PrinterDriver
    {
        public override string AgentModel => "PortWriterDriver";

        public override int? EffectiveWidthInDots => PageSettings.PrintableWidth;
        public override int? EffectiveHeightInDots => null;
        public override int? EffectiveMarginTopInDots => null;
        public override int? EffectiveDpi => null;
    }

    // Built from Brarovo.Data/PortWriterDriverTask.cs (same members): this copy stays out of the build.
#if REPEAT_OF_011_PORTWRITERDRIVERTASK
    /// <summary>
    /// Task carrying the encoded byte stream for one device, along with a flag that says whether to
    /// wait for completion.
    /// </summary>
    [DataClass("PortWriterDriverTask")]
    public class PortWriterDriverTask : AgentTask
    {
        private string byteStream;
        
        /// <summary>
        /// Parameterless constructor kept protected for creation by the data layer.
        /// </summary>
        protected PortWriterDriverTask ()
        {
        }

        public PortWriterDriverTask(bool success, Guid? id, Guid? deviceId, string byteStream) 
            : base(success, id, deviceId)
        {
            this.byteStream = byteStream;
        }

        public string ByteStream
        {
            get { return byteStream; }
            set { byteStream = value; }
        }

        /// <summary>
        /// Defaults to false, so the task does not wait unless this is set.
        /// </summary>
        [HasDefaultValue]
        private bool waitForCompletion;

        public bool WaitForCompletion
        {
            get { return waitForCompletion; }
            set { waitForCompletion = value; }
        }
    }
#endif
}

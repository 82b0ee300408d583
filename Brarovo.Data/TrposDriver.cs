using System;
using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
    /// <summary>
    /// TrPos driver
    /// </summary>
    [DataClass("TrposDriver")]
    public class TrposDriver : CardProcessingDriver
    {
        /// <summary>
        /// Card system mapping
        /// </summary>
        private CardSystemMapping cardSystemMapping;
        /// <summary>
        /// Card system mapping
        /// </summary>
        public CardSystemMapping CardSystemMapping
        {
            get
            {
                return this.cardSystemMapping;
            }
            set
            {
                this.cardSystemMapping = value;
            }
        }


        /// <summary>
        /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
        /// </summary>
        [Obsolete(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public TrposDriver()
        { }

        /// <summary>
        /// The mapping may be null; nothing here checks it.
        /// </summary>
        public TrposDriver(CardProcessingDevice device, CardSystemMapping cardSystemMapping)
            : base(device)
        {
            this.cardSystemMapping = cardSystemMapping;
        }

        /// <summary>
        /// Driver name, to be used in GUI
        /// </summary>
        public override string Name
        {
            get
            {
                return Resources.TrposDriverName;
            }
        }

        /// <summary>
        /// Driver description
        /// </summary>
        public override string Description
        {
            // Returns the name resource, so Description is identical to Name.
            get
            {
                return Resources.TrposDriverName;
            }
        }

        /// <summary>
        /// agent model name
        /// </summary>
        public override string AgentModel
        {
            // This string has to match the model name the agent expects.
            get
            {
                return "TrposDriver";
            }
        }

        /// <summary>
        /// driver type, see AgentDriverType enum
        /// </summary>
        public override AgentDriverType DriverType
        {
            get
            {
                return AgentDriverType.Virtual;
            }
        }
    }
}

using System.Xml.Serialization;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// POS Card reader configuration
    /// </summary>
    [XmlRoot("posconfig")]
    public  sealed class POSCardReaderConfig : IPOSCardReaderConfig
    {
        /// <summary>
        /// Element name "serviceObjectName" under the "posconfig" root; the value defaults to an
        /// empty string rather than null.
        /// </summary>
        [XmlElement(ElementName = "serviceObjectName")]
        public string ServiceObjectName
        {
            get { return serviceObjectName; }
            set { serviceObjectName = value; }
        }
        
        /// <summary>
        /// Name of the service engine
        /// </summary>
        [XmlIgnore()]
        private string serviceObjectName = string.Empty;
    }
}

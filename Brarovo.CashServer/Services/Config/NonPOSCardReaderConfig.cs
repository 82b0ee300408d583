/*
 * Card reader settings for non-POS readers, read and written by XmlSerializer under the root
 * element nonposconfig. They cover prefix and suffix symbol lists, a Unicode flag and a timeout.
 * Each public property wraps a private field whose initializer supplies the default for an element
 * missing from the XML: empty lists, false and 600.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Config
{
    /// <summary>
    /// non POS Card reader configuration
    /// </summary>
    [XmlRoot("nonposconfig")]
    public sealed class NonPOSCardReaderConfig : INonPOSCardReaderConfig
    {
        /// <summary>
        /// The setter accepts null, which replaces the default empty list, so readers of this
        /// property may get null.
        /// </summary>
        [XmlArray(ElementName = "cardReaderPrefix", IsNullable = true)]
        public List<int> CardReaderPrefix
        {
            get { return cardReaderPrefix; }
            set
            {
                // The given list is stored as it is, so later changes to it show through this
                // property.
                cardReaderPrefix = value;
            }
        }

        [XmlArray(ElementName = "cardReaderSuffix", IsNullable = true)]
        public List<int> CardReaderSuffix
        {
            get { return cardReaderSuffix; }
            set
            {
                cardReaderSuffix = value;
            }
        }

        /// <summary>
        /// Card reader prefix symbols
        /// </summary>
        [XmlIgnore()]
        private List<int> cardReaderPrefix = new List<int>();

        /// <summary>
        /// Card reader suffix symbols
        /// </summary>
        [XmlIgnore()]
        private List<int> cardReaderSuffix = new List<int>();

        [XmlElement("isUnicodeCardReader")]
        public bool IsUnicode
        {
            get { return isUnicodeCardReader; }
            set { isUnicodeCardReader = value; }
        }

        [XmlIgnore()]
        private bool isUnicodeCardReader;

        /// <summary>
        /// Serialized as cardReaderTimeout. The value is unsigned, so a negative timeout cannot be
        /// stored.
        /// </summary>
        [XmlElement(ElementName = "cardReaderTimeout")]
        public uint Timeout
        {
            get { return cardReaderTimeout; }
            set { cardReaderTimeout = value; }
        }

        /// <summary>
        /// Card reader click time out
        /// </summary>
        [XmlIgnore()]
        private uint cardReaderTimeout = 600;
    }
}

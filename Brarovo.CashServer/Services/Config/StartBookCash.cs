/*
 * XML-serializable record of a cash register id and a sum, stored under the StartBookCash root
 * element.
 */
using System;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Config
{
    [XmlRoot("StartBookCash")]
    public sealed class StartBookCash
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances when reading.
        /// </summary>
        public StartBookCash() { }
        public StartBookCash(Guid cashRegisterId, decimal sum)
        {
            CashRegisterId = cashRegisterId;
            Sum = sum;
        }

        [XmlElement("CashRegisterId")]
        public Guid CashRegisterId { get; set; }

        [XmlElement("Sum")]
        public decimal Sum { get; set; }
    }
}

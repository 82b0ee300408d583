/*
 * For each order item that has a commodityMark, parses the markBarcode text. When the result is a
 * DataMatrix barcode, serializes it to XML and appends that element to commodityMark. The round
 * trip goes through a StringBuilder: an XmlWriter writes the object with root name barcode, then
 * an XmlReader loads it back as an XElement. Items without markBarcode, or with another barcode
 * type, are left unchanged.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.XmlSerialization;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal sealed class RMS54836UpdateBarcode : IEntityUpdateRule, IEntityUpgradeRule, IUpgradeRule
	{
		public string[] SourceTypes { get; } = new string[]
		{
			"Brarovo.CashServer.Data.Orders.CommonOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public int Number
		{
			get
			{
				return 69;
			}
		}

		public string Apply(XElement xml, string sourceType)
		{
			// The filter limits the loop to items that carry a commodityMark, so commodityMark is
			// non-null in the body.
			foreach (XElement orderItem in xml.GetEntities("items", null).Where((XElement orderItem) => orderItem.Element("commodityMark") != null))
			{
				XElement commodityMark = orderItem.Element("commodityMark");
				string barcodeText = commodityMark.Element("markBarcode")?.Value;
				if (barcodeText != null)
				{
					IBarcode barcode = BarcodeHelper.Parse(barcodeText);
					// Only BarcodeDataMatrix results get a structured element; other IBarcode
					// types are skipped.
					if (barcode is BarcodeDataMatrix)
					{
						StringBuilder xmlBarcode = new StringBuilder();
						// The writer is disposed before the string is read, so its output is
						// flushed into the StringBuilder.
						using (XmlWriter xmlWriter = XmlWriter.Create(xmlBarcode, RMS54836UpdateBarcode.WriterSettings))
						{
							Serializer.SerializeToDocument(barcode, xmlWriter, "barcode");
						}
						XElement barcodeXElement;
						using (XmlReader xmlReader = XmlReader.Create(new StringReader(xmlBarcode.ToString()), RMS54836UpdateBarcode.ReaderSettings))
						{
							barcodeXElement = XDocument.Load(xmlReader).Root;
						}
						commodityMark.Add(barcodeXElement);
					}
				}
			}
			return sourceType;
		}

		/// <summary>
		/// CheckCharacters false on both the reader and the writer lets characters that are not
		/// allowed in XML 1.0, such as control separators, pass the round trip without an
		/// exception. IgnoreWhitespace keeps whitespace text nodes out of the loaded element.
		/// </summary>
		private static readonly XmlReaderSettings ReaderSettings = new XmlReaderSettings
		{
			CheckCharacters = false,
			IgnoreComments = true,
			IgnoreProcessingInstructions = true,
			IgnoreWhitespace = true,
			CloseInput = true
		};

		/// <summary>
		/// OmitXmlDeclaration keeps an XML declaration out of the string that is read back. Indent
		/// false adds no formatting whitespace.
		/// </summary>
		private static readonly XmlWriterSettings WriterSettings = new XmlWriterSettings
		{
			Indent = false,
			CheckCharacters = false,
			OmitXmlDeclaration = true
		};
	}
}

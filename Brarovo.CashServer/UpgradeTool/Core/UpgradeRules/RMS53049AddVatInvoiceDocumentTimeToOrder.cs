/*
 * Adds a documentTime element to the vatInvoiceParameters and vatInvoiceInfo children of
 * CommonOrder and DeliveryOrder entities, giving both the same time value. The value is the text
 * of closeInfo/closeTime, else openTime, else the current local time written with WriteFormatInfo.
 * A documentTime that already exists is left untouched, so running the rule twice adds nothing.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	internal class RMS53049AddVatInvoiceDocumentTimeToOrder : IEntityUpdateRule, IEntityUpgradeRule, IUpgradeRule
	{
		public string Apply(XElement xml, string sourceType)
		{
			// The ?. chain treats a missing closeInfo and a missing closeTime alike, and both fall
			// back to openTime. When closeTime exists, openTime is ignored.
			XElement timeElement = xml.Element("closeInfo")?.Element("closeTime") ?? xml.Element("openTime");
			string value;
			if (timeElement == null)
			{
				value = null;
			}
			else
			{
				value = timeElement.Value;
			}
			// The "F" specifier is resolved through FullDateTimePattern, so the fallback comes out
			// as a timestamp with milliseconds and the local UTC offset, not as the culture's long
			// date.
			string content = value ?? DateTime.Now.ToString("F", RMS53049AddVatInvoiceDocumentTimeToOrder.WriteFormatInfo);
			XElement vatInvoiceParameters = xml.Element("vatInvoiceParameters");
			if (vatInvoiceParameters != null)
			{
				XElement parametersDocumentTime = vatInvoiceParameters.Element("documentTime");
				if (parametersDocumentTime == null)
				{
					parametersDocumentTime = new XElement("documentTime")
					{
						Value = content
					};
					vatInvoiceParameters.Add(parametersDocumentTime);
				}
			}
			XElement vatInvoiceInfo = xml.Element("vatInvoiceInfo");
			if (vatInvoiceInfo != null)
			{
				XElement documentTimeElement = vatInvoiceInfo.Element("documentTime");
				if (documentTimeElement == null)
				{
					documentTimeElement = new XElement("documentTime")
					{
						Value = content
					};
					vatInvoiceInfo.Add(documentTimeElement);
				}
			}
			return sourceType;
		}

		public string[] SourceTypes { get; } = new string[]
		{
			"Brarovo.CashServer.Data.Orders.CommonOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder"
		};

		public int Number
		{
			get
			{
				return 57;
			}
		}

		/// <summary>
		/// Only FullDateTimePattern is overridden because "F" is the only format this rule passes
		/// with this provider.
		/// </summary>
		private static readonly DateTimeFormatInfo WriteFormatInfo = new DateTimeFormatInfo
		{
			FullDateTimePattern = "yyyy-MM-dd'T'HH:mm:ss.fffzzz"
		};
	}
}

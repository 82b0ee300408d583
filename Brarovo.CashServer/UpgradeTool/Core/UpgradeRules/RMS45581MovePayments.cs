/*
 * Moves prepayments into the general payment list. paymentItems is renamed to payments, and every
 * payment under each prePaymentItems key gets a cashRegister child holding that key's value and is
 * added to payments. prePaymentItems is then removed.
 */
using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// Аванс перемещен внутрь типа Payment. Документ prepayDocument переименован в prepay.
	internal sealed class RMS45581MovePayments : IEntityUpdateRule
	{
		public string[] SourceTypes
		{
			get { return SourceTypeNames; }
		}

		public int Number
		{
			get { return 44; }
		}
		
		private static readonly string[] SourceTypeNames = {
			"Brarovo.CashServer.Data.Orders.TableServiceOrder",
			"Brarovo.CashServer.Data.Orders.FastFoodOrder",
			"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
			"Brarovo.CashServer.Data.Documents.Document"
		};

		public string Apply(XElement xml, string sourceType)
		{
			xml.RenameElement("paymentItems", "payments");
			var paymentsElement = xml.Element("payments");

			foreach (var pair in xml.GetDictionary("prePaymentItems"))
			{
				foreach (var payment in pair.Value.GetList())
				{
					payment.Add(new XElement("cashRegister", pair.Key.Value));
					// The payment is still parented here, so Add appends a copy that already
					// includes cashRegister; removing prePaymentItems below drops the originals.
					paymentsElement.Add(payment);
				}
			}

			xml.Element("prePaymentItems").Remove();
			return sourceType;
		}
	}
}

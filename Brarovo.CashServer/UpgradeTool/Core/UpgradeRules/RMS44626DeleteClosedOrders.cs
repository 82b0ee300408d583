using System.Xml.Linq;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	// RMS-44626
	internal sealed class RMS44626DeleteClosedOrders : IEntityDeleteRule
	{
		public string[] SourceTypes
		{
			get
			{
				return new[]
				{
					"Brarovo.CashServer.Data.Orders.TableServiceOrder",
					"Brarovo.CashServer.Data.Orders.FastFoodOrder",
					"Brarovo.CashServer.Data.Deliveries.DeliveryOrder",
					"Brarovo.CashServer.Data.Documents.Document"
				};
			}
		}

		public int Number
		{
			get { return 42; }
		}

		// Согласно RMS-44626, надо удалять order.xml таких заказов и в обход объектной модели (order.record вообще удален),
		// и напрямую, но вставками в БД пока не решаемся (есть проблемы c CULTURE_INVARIANT и устаревшие nunit)
		public bool ShouldDelete(XElement xml, string sourceType)
		{
			// Matches only the exact value CLOSED. A missing status or a different case keeps the
			// entity.
			var statusElement = xml.Element("status");
			return statusElement != null && statusElement.Value == "CLOSED";
		}
	}
}

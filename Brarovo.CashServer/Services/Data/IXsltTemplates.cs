using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Набор xslt шаблонов в виде строк как они хранятся в БД.
	/// Использование связано с необходимостью экспорта конфигурации с этими шаблонами.
	/// </summary>
	public interface IXsltTemplates
	{
		/// <summary>
		/// One template per cheque kind; compare these with the members of XsltChequeType.
		/// </summary>
		string BillCheque { get; }
		string ServiceCheque { get; }
		string CashCheque { get; }
		string CashMemoCheque { get; }
		string PriceTicket { get; }
		string TablesReserveInfo { get; }
		string BraratroCardCheque { get; }
		string DeliveryBill { get; }
		string DeliverySticker { get; }
	}
}

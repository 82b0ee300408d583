using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Группировка показываемых данных в Отчете по накладным
	/// </summary> 
	[DataClass("InvoiceReportGroupType")]
    public enum InvoiceReportGroupType
    {
		/// <summary> Группировать по поставщику </summary> 
		SUPPLIER = 0,
		/// <summary> Группировать по продукту </summary> 
		PRODUCT = 1,
	}
}

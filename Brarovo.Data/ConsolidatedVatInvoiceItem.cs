using Brarovo.Framework.Data;
using System;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Invoice position without dish, discount or surcharge detail; it adds nothing to the abstract
	/// item.
	/// </summary>
	[DataClass(VocabTypes.ConsolidatedVatInvoiceItem)]
	public class ConsolidatedVatInvoiceItem : AbstractVatInvoiceItem
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected ConsolidatedVatInvoiceItem() : base()
		{
		}

		/// <summary>Инициализирует новый экземпляр класса ConsolidatedVatInvoiceItem</summary>
		/// <param name="id">Начальное значение свойства Entity.Id</param>
		/// <param name="taxCategory">Начальное значение свойства TaxCategory</param>
		public ConsolidatedVatInvoiceItem(System.Guid id, TaxCategory taxCategory) : base(id, taxCategory)
		{
		}

		/// <summary>Инициализирует новый экземпляр класса ConsolidatedVatInvoiceItem</summary>
		/// <param name="id">Начальное значение свойства Entity.Id</param>
		public ConsolidatedVatInvoiceItem(System.Guid id) : base(id)
		{
		}
	}
}

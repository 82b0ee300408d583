using Brarovo.Framework.Data;
using System;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Plain invoice with no order link; all data comes from the abstract base.
	/// </summary>
	[DataClass(VocabTypes.VatInvoice)]
	public class VatInvoice : AbstractVatInvoice
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		protected VatInvoice()
		{
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="id">Идентификатор счета.</param>
		/// <param name="dateIncoming">Дата поступления документа в систему.</param>
		/// <param name="documentNumber">Номер счета.</param>
		/// <param name="status">Статус счета.</param>
		/// <param name="customerId">Клиент, на которого выставлен счет.</param>
		/// <param name="department">Подразделение, в котором выставлен счет.</param>
		public VatInvoice(
			Guid id,
			DateTime dateIncoming,
			string documentNumber,
			DocumentStatus status,
			Guid customerId,
			DepartmentEntity department) : 
				base(id, dateIncoming, documentNumber, status, customerId, department) 
		{
		}

		/// <summary>Инициализирует новый экземпляр класса VatInvoice</summary>
		/// <param name="id">Начальное значение свойства AbstractVatInvoice.Id</param>
		/// <param name="dateIncoming">Начальное значение свойства AbstractDocument.DateIncoming</param>
		/// <param name="documentNumber">Начальное значение свойства AbstractDocument.DocumentNumber</param>
		/// <param name="customerId">Начальное значение свойства AbstractVatInvoice.CustomerId</param>
		/// <param name="department">Начальное значение свойства AbstractVatInvoice.Department</param>
		public VatInvoice(System.Guid id, System.DateTime dateIncoming, string documentNumber, Guid customerId, DepartmentEntity department) : base(id, dateIncoming, documentNumber, customerId, department)
		{
		}
	}
}

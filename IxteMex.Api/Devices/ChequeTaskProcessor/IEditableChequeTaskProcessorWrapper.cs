using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.Devices.ChequeTaskProcessor
{
	/// <summary>
	/// <see cref="EditableChequeTaskProcessorWrapper"/>
	/// </summary>
	internal interface IEditableChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
	{
		/// <summary>
		/// Обработчик, вызываемый перед внесением <param name="sum"/> денег в кассу
		/// </summary>
		/// <param name="device">Касса</param>
		/// <param name="sum">Сумма для внесения, можно править</param>
		/// <param name="isCloseSession"><c>True</c>, если проводка является частью процесса закрытия смены и внесение выполняется автоматически. <c>False</c>, если внесение выполняется вручную.</param>
		/// <param name="cashier">Кассир, запускающий проводку</param>
		void BeforePayIn(ICashRegister device, ref decimal sum, bool isCloseSession, IUser cashier);
		/// <summary>
		/// Обработчик, вызываемый перед регистрацией инкассации на <param name="sum"/> денежных средств
		/// </summary>
		/// <param name="device">Касса</param>
		/// <param name="sum">Сумма инкассации(можно править)</param>
		/// <param name="cashier">Кассир, запускающий проводку</param>
		void BeforePayOut(ICashRegister device, ref decimal sum, IUser cashier);
		/// <summary>
		/// Обработчик, вызываемый перед внесением сумму для закрытия смены(в обертке старого интерфейса внесение и изъятие проходят как 1 действие)
		/// </summary>
		/// <param name="device">Касса</param>
		/// <param name="opeationSum">Операционная сумма</param>
		/// <param name="estimatedSum">Сумма внесения\(или) изъятия для корректного закрытия смены</param>
		/// <param name="cashier">Кассир, запускающий проводку</param>
		void BeforePayOutSessionClosed(ICashRegister device, decimal opeationSum, ref decimal estimatedSum, IUser cashier);
	}
}

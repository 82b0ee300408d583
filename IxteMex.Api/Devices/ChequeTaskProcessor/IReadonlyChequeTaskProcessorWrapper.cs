using Brarovo.CashServer.Services.Data;
using IxteMex.Api.V7.Device.ChequeTaskProcessor;

namespace IxteMex.Api.Devices.ChequeTaskProcessor
{
	/// <summary>
	/// <see cref="ReadonlyChequeTaskProcessorWrapper"/>
	/// </summary>
	internal interface IReadonlyChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
	{
		/// <summary>
		/// Обработчик, вызываемый перед внесением <param name="sum"/> денег в кассу
		/// </summary>
		/// <param name="device">Касса</param>
		/// <param name="sum">Сумма</param>
		/// <param name="isCloseSession"><c>True</c>, если проводка является частью процесса закрытия смены и внесение выполняется автоматически. <c>False</c>, если внесение выполняется вручную.</param>
		/// <param name="cashier">Кассир, запускающий проводку</param>
		void BeforePayIn(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier);

		/// <summary>
		/// Обработчик, вызываемый перед регистрацией инкассации на <param name="sum"/> денежных средств
		/// </summary>
		/// <param name="device">Касса</param>
		/// <param name="sum">Сумма</param>
		/// <param name="isCloseSession"><c>True</c>, если проводка является частью процесса закрытия смены и изъятия выполняется автоматически. <c>False</c>, если изъятие выполняется вручную.</param>
		/// <param name="cashier">Кассир, запускающий проводку</param>
		void BeforePayOut(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier);
	}
}

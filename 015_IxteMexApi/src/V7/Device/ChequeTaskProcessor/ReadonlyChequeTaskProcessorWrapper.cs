extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.V7.Data;

namespace IxteMex.Api.V7.Device.ChequeTaskProcessor
{
	/// <summary>
	/// Обертка существует дабы не показывлять участок плагину
	/// так как там требуется различная обработка проводки внесения-выемки в зависимости от того происходит
	/// внесение/выемка вручную или как часть процесса открытия-закрытия смены
	/// </summary>
	internal sealed partial class ReadonlyChequeTaskProcessorWrapper : ChequeTaskProcessorWrapper, IReadonlyChequeTaskProcessorWrapper
	{
		/// <summary>
		/// The base constructor receives the processor before this null check runs, so a null
		/// argument reaches the base first.
		/// </summary>
		public ReadonlyChequeTaskProcessorWrapper(IReadonlyChequeTaskProcessor readonlyChequeTaskProcessor) : base(readonlyChequeTaskProcessor)
		{
			if(readonlyChequeTaskProcessor == null)
				throw new ArgumentNullException(nameof(readonlyChequeTaskProcessor));

			this.readonlyChequeTaskProcessor = readonlyChequeTaskProcessor;
		}

		public void BeforePayIn(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier)
		{
			// A fresh view manager is created for each call and disposed once the plugin handler
			// returns, so the plugin must not keep it.
			using(var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				// Device and cashier are projected into new API objects on every call, so the
				// plugin never gets the terminal's own instances.
				readonlyChequeTaskProcessor.BeforePayIn(new Projector().CreateFrom(device), sum, isCloseSession, new Projector().CreateFrom(cashier), viewManager);
			}
		}

		public void BeforePayOut(ICashRegister device, decimal sum, bool isCloseSession, IUser cashier)
		{
			using(var viewManager = PluginViewManager.CreateInObsoleteWay())
			{
				readonlyChequeTaskProcessor.BeforePayOut(new Projector().CreateFrom(device), sum, isCloseSession, new Projector().CreateFrom(cashier), viewManager);
			}
		}
	}
}

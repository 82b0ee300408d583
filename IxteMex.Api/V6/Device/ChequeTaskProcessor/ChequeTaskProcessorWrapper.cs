/*
 * Adapts a plugin's cheque task processor to the cash server's hook interface. Each hook converts
 * the server's device, cheque task, cheque extensions, user and post result into API objects
 * through a new Projector or ConvertToApi, then calls the plugin with a PluginViewManager built
 * around the progress-bar callback. The view manager is disposed as soon as the plugin call
 * returns. In this class, BeforeDoCheckAction is the one hook that copies plugin output back into
 * the server's objects. The pay-in and pay-out before-hooks are left empty here for the subclasses
 * to fill in.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Data;
using IxteMexApiV6::IxteMex.Api.Data.Device;
using IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMexApiV6::IxteMex.Api.Devices.ChequeTaskProcessor;
using IxteMex.Api.V6.Extensions;
using AgentPostResult = Brarovo.Data.AgentPostResult;
using ChequeTask = Brarovo.Data.ChequeTask;
using CashRegisterChequeExtensions = Brarovo.CashServer.Services.Data.CashRegisterChequeExtensions;
using CashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using CashRegisterV6 = IxteMex.Api.V6.Data.Projector;
using UserV6 = IxteMex.Api.V6.Data.Projector;

namespace IxteMex.Api.V6.Device.ChequeTaskProcessor
{
	/// <summary>
	/// Base wrapper shared by the read-only and editable variants, which override IsPrimary and the
	/// pay-in and pay-out before-hooks.
	/// </summary>
	internal class ChequeTaskProcessorWrapper : IChequeTaskProcessorWrapper
	{
		/// <summary>
		/// Target of every forwarded call in this class; the subclasses keep the same object under
		/// a narrower interface for their pay hooks.
		/// </summary>
		private readonly IChequeTaskProcessor chequeTaskProcessor;
		public string PluginName { get; }

		public ChequeTaskProcessorWrapper(string pluginName, IChequeTaskProcessor chequeTaskProcessor)
		{
			// Null arguments are rejected at construction, so no hook needs to check the plugin or
			// its name again.
			if (pluginName == null) throw new ArgumentNullException(nameof(pluginName));
			if (chequeTaskProcessor == null) throw new ArgumentNullException(nameof(chequeTaskProcessor));

			PluginName = pluginName;
			this.chequeTaskProcessor = chequeTaskProcessor;
		}

		/// <summary>
		/// False in the base and read-only wrappers; only the editable wrapper overrides it to
		/// true.
		/// </summary>
		public virtual bool IsPrimary => false;

		/// <summary>
		/// Does nothing unless a subclass overrides it, so pay-ins are not forwarded by this class.
		/// </summary>
		public virtual void BeforePayIn(CashRegister device, Decimal sumToPayIn, Boolean isCloseSession, IUser cashier, Action<String> changeProgressBarMessage)
		{
		}

		/// <summary>
		/// The amount is passed by ref so an overriding subclass can let the plugin change it; this
		/// base version leaves it untouched.
		/// </summary>
		public virtual void BeforePayOut(CashRegister device, Decimal availableSum, ref Decimal sumToPayOut, Boolean isCloseSession, IUser cashier, Action<String> changeProgressBarMessage)
		{
		}

		public void BeforeDoCheckAction(ChequeTask chequeTask, CashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<String> changeProgressBarMessage)
		{
			// The using block disposes the view manager once the plugin call finishes, even if
			// that call throws.
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				var result = chequeTaskProcessor.BeforeDoCheckAction(chequeTask.ConvertToApi(), new CashRegisterV6().CreateFrom(device),
					chequeExtensions.ConvertToApi(), viewManager);

				// A null result means the plugin changes nothing, and the cheque and its
				// extensions stay as they were.
				if (result != null)
				{
					// A null or empty name keeps the cashier already set on the task.
					if (!String.IsNullOrEmpty(result.CashierName))
						chequeTask.CashierName = result.CashierName;
					// The markup of each returned item is appended after any existing entries, in
					// the same order; two items add two strings.
					if (result.BeforeCheque != null && result.BeforeCheque.Count > 0)
						result.BeforeCheque.ForEach(d => chequeExtensions.BeforeCheque.Add(d.Markup));
					if (result.AfterCheque != null && result.AfterCheque.Count > 0)
						result.AfterCheque.ForEach(d => chequeExtensions.AfterCheque.Add(d.Markup));
				}
			}
		}

		public void BeforeZReport(CashRegister device, Decimal cashRest, IUser authUser, Action<String> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				chequeTaskProcessor.BeforeZReport(new CashRegisterV6().CreateFrom(device), cashRest, new UserV6().CreateFrom(authUser), viewManager);
			}
		}

		public void BeforeXReport(CashRegister device, IUser authUser, Action<String> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				chequeTaskProcessor.BeforeXReport(new CashRegisterV6().CreateFrom(device), new UserV6().CreateFrom(authUser), viewManager);
			}
		}

		public void BeforeOpenSession(CashRegister device, IUser authUser, Action<String> changeProgressBarMessage)
		{
			//Пусто
		}

		public void BeforeDoFfd11CorrectionAction(Ffd11CorrectionTask correctionTask, CashRegister device, CashRegisterChequeExtensions chequeExtensions, Action<String> changeProgressBarMessage)
		{
			//В интерфейсы плагинов этот метод преднамеренно не включен
		}

		/// <summary>
		/// The locked-objects token is not handed on to the plugin; only the task, result and
		/// device are passed.
		/// </summary>
		public void AfterDoCheckAction(ChequeTask chequeTask, AgentPostResult result, CashRegister device, ILockedObjectsToken token, Action<String> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				chequeTaskProcessor.AfterDoCheckAction(chequeTask.ConvertToApi(), result.ConvertToApi(), new CashRegisterV6().CreateFrom(device), viewManager);
			}
		}

		public void AfterZReport(CashRegister device, AgentPostResult result, IUser authUser, Action<String> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				chequeTaskProcessor.AfterZReport(new CashRegisterV6().CreateFrom(device), result.ConvertToApi(), new UserV6().CreateFrom(authUser), viewManager);
			}
		}

		/// <summary>
		/// Unlike AfterZReport, no user is passed to the plugin here.
		/// </summary>
		public void AfterXReport(CashRegister device, AgentPostResult result, Action<String> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				chequeTaskProcessor.AfterXReport(new CashRegisterV6().CreateFrom(device), result.ConvertToApi(), viewManager);
			}
		}

		public void AfterPayIn(CashRegister device, Decimal sum, AgentPostResult result, Action<String> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				chequeTaskProcessor.AfterPayIn(new CashRegisterV6().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
			}
		}

		public void AfterPayOut(CashRegister device, Decimal sum, AgentPostResult result, Action<String> changeProgressBarMessage)
		{
			using (var viewManager = new IxteMex.Api.PluginViewManager(changeProgressBarMessage))
			{
				chequeTaskProcessor.AfterPayOut(new CashRegisterV6().CreateFrom(device), sum, result.ConvertToApi(), viewManager);
			}
		}

		public void AfterOpenSession(CashRegister device, AgentPostResult result, Action<String> changeProgressBarMessage)
		{
			//Пусто
		}

		public void AfterDoFfd11CorrectionAction(Ffd11CorrectionTask correctionTask, AgentPostResult result, CashRegister device, ILockedObjectsToken token, Action<String> changeProgressBarMessage)
		{
			//В интерфейсы плагинов этот метод преднамеренно не включен
		}
	}
}

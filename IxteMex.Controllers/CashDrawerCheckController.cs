/*
 * Keeps a popup open only while the cash drawer is open: once a second it asks the register, and
 * when the drawer reads closed it closes the popup on the UI thread.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers
{
	internal sealed class CashDrawerCheckController : PopupController
	{
		private readonly ICashRegister cashRegister;

		public CashDrawerCheckController(ICashRegister cashRegister, IPopup control)
			: base(control)
		{
			if (cashRegister == null)
				throw new ArgumentNullException("cashRegister");

			this.cashRegister = cashRegister;
			// The shared ticker holds this handler, and so this controller, until DisposeCore
			// removes it.
			Ticker.Instance.SecondElapsed += timer_Elapsed;
		}

		private void timer_Elapsed(object sender, TickerEventArgs args)
		{
			if (cashRegister.IsDrawerOpened(null))
			{
				return;
			}
			// The tick may arrive off the UI thread, so closing goes through the dispatcher;
			// nothing here stops later ticks from asking again before disposal.
			UiDispatcher.Execute(ClosePopup);
		}

		protected override void DisposeCore()
		{
			Ticker.Instance.SecondElapsed -= timer_Elapsed;
			base.DisposeCore();
		}
	}
}

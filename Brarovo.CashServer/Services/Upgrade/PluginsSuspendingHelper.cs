using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

using log4net;

using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Upgrade
{
	/// <summary>
	/// Вспомогательный класс для выгрузки и загрузки плагинов.
	/// </summary>
	internal sealed class PluginsSuspendingHelper
	{
		#region ILog implementation
		private static readonly ILog Log = LogFactory.Instance.GetLogger<PluginsSuspendingHelper>();
		#endregion

		#region Private fields
		private readonly object syncObj = new object();

		/// <summary>
		/// Текущий выполняющийся на данный момент таск с действием в плагинах.
		/// </summary>
		private Task currentTask = Task.CompletedTask;

		/// <summary>
		/// Токен для отмены всех действий в плагинах, которые в данный момент ожидают в очереди.
		/// </summary>
		private CancellationTokenSource cts;
		#endregion

		#region Public methods

		/// <summary>
		/// Queue unloading of the plugins.
		/// </summary>
		public void SuspendPlugins()
		{
			Log.Info("Preparing to suspend plugins");
			Call(
				ServiceFactory.Instance.Plugins.SuspendPluginHosting);
		}

		/// <summary>
		/// Queue reloading of the plugins.
		/// </summary>
		public void ResumePlugins()
		{
			Log.Info("Preparing to resume plugins");
			Call(
				ServiceFactory.Instance.Plugins.ResumePluginHosting);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Thread-safely queue a call to plugins service.
		/// </summary>
		/// <param name="action">The action.</param>
		/// <param name="actionName">Name of the action.</param>
		private void Call(Action<CancellationToken> action, [CallerMemberName] string actionName = null)
		{
			if (action == null) throw new ArgumentNullException(nameof(action));
			lock (this.syncObj)
			{
				if (this.cts != null)
				{
					this.cts.Cancel();
					this.cts.Dispose();
				}

				this.cts = new CancellationTokenSource();
				var token = this.cts.Token;

				// Actions are chained so they run one after another in call order; the token of
				// each earlier queued action is cancelled, so a later suspend or resume can make
				// waiting ones skip their work if the action honours the token.
				this.currentTask = this.currentTask.ContinueWith(_ =>
				{
					Log.Info(actionName + " started.");
					// An exception is logged here; the next one still runs because
					// ContinueWith does not check the antecedent state.
					try
					{
						action(token);
						Log.Info(actionName + " completed.");
					}
					catch (OperationCanceledException) when (token.IsCancellationRequested)
					{
						Log.Info(actionName + " cancelled.");
					}
					catch (Exception ex)
					{
						Log.Error(actionName + " failed.", ex);
					}
				});
			}
		}
		#endregion
	}
}

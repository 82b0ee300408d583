/*
 * Extends the plugin buttons model so handlers can be registered for typed callback arguments.
 */
using System;
using JetBrains.Annotations;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Plugins
{
	public interface IPluginButtonsModel<in TCallbackArgs> : IPluginButtonsModel
	{
		/// <summary>
		/// The handler receives an action that takes the arguments and a string-accepting action.
		/// </summary>
		[NotNull] IDisposable RegisterCallContextHandler([NotNull] Action<Action<TCallbackArgs, Action<string>>> handler);
	}
}

/*
 * Plugin lifecycle hooks: environment setup, server start, model creation and disposal.
 */
using System;

namespace Brarovo.CashServer.Plugins {
	public interface ICashServerPluginContext : IDisposable {
		void InitContext(PluginEnvironment pluginEnvironment);
		void AfterServerStarted();
		void AfterModelsCreated(IServiceProvider serviceProvider);
	}
}

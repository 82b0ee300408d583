/*
 * Forwards shutdown requests to a remote IShutdownSignal, opening the RPC client channel only on
 * the first Shutdown call. Lazy runs Connect once and caches its result; if connecting fails, a
 * DummyShutdownSignal is cached instead and the client is released. Dispose closes the client only
 * if a connection was attempted.
 */
using System;
using AdvancedRpcLib;
using AdvancedRpcLib.Extra;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Api.Ipc
{
	internal sealed class LazyConnectingShutdownSignal : IShutdownSignal, IDisposable
	{
		private static readonly ILog Log = LogFactory.Instance.GetLogger<LazyConnectingShutdownSignal>();
		private readonly string shutdownChannelName;
		private readonly Lazy<IShutdownSignal> shutdownSignal;
		private IRpcClientChannel? shutdownSignalClient;
		private bool disposed;

		public LazyConnectingShutdownSignal(string shutdownChannelName)
		{
			if (shutdownChannelName == null)
			{
				throw new ArgumentNullException("shutdownChannelName");
			}
			this.shutdownChannelName = shutdownChannelName;
			// This Lazy constructor is thread-safe by default, so concurrent first calls to
			// Shutdown connect only once.
			shutdownSignal = new Lazy<IShutdownSignal>(Connect);
		}
		public void Shutdown()
		{
			shutdownSignal.Value.Shutdown();
		}
		public void Dispose()
		{
			if (!disposed)
			{
				disposed = true;
				if (shutdownSignal.IsValueCreated)
				{
					shutdownSignalClient?.Dispose();
				}
			}
		}
		private IShutdownSignal Connect()
		{
			try
			{
				shutdownSignalClient = RpcChannelFactory.CreateClientChannel(shutdownChannelName);
				// Blocks the caller until connected; any failure falls to the catch below.
				shutdownSignalClient.ConnectAsync(TimeSpan.Zero).GetAwaiter().GetResult();
				IShutdownSignal result = shutdownSignalClient.GetServerObjectAsync<IShutdownSignal>().GetAwaiter().GetResult();
				Log.DebugFormat("Connected to plugin shutdown RPC server: {0}", shutdownChannelName);
				return result;
			}
			catch (Exception arg)
			{
				shutdownSignalClient?.Dispose();
				// Clearing the field leaves Dispose nothing to release after a failed connect.
				shutdownSignalClient = null;
				Log.Error("Failed to connect to shutdown RPC server: " + shutdownChannelName, arg);
				return new DummyShutdownSignal();
			}
		}
	}
}

/*
 * Base for wrappers around a plugin device. Every call into the device is serialized on one lock
 * per wrapper instance. SafeExecute also turns the API's DeviceNotStartedException into the
 * server's wrapper exception. Subclasses add device-specific operations through SafeExecute and
 * supply settings search and configuration.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Device;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Devices;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview1.Extensions;
using AgentTasksExtensions = IxteMex.Api.V10Preview1.Extensions.AgentTasksExtensions;

namespace IxteMex.Api.V10Preview1.Device {
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal abstract partial class DeviceWrapper : IxteMex.Api.Devices.IDeviceWrapper
	{
		private readonly IDevice device;
		protected readonly Guid DeviceId;
		protected readonly string FactoryCode;
		/// <summary>
		/// Per-instance lock; calls on different wrappers do not block each other.
		/// </summary>
		protected readonly object TransactionOperationLock;

		public abstract AgentPostResult SearchSettings(AgentTask task);

		public abstract AgentPostResult ConfigureSettings(AgentTask task);

		protected DeviceWrapper(IDevice device, Guid deviceId, string factoryCode)
		{
			if (device == null)
			{
				throw new ArgumentNullException(nameof(device));
			}

			this.device = device;
			DeviceId = deviceId;
			FactoryCode = factoryCode;
			TransactionOperationLock = new object();
		}
		
		/// <summary>
		/// Start, Stop, Setup, RemoveDevice and this method take the lock but do not go through
		/// SafeExecute, so their DeviceNotStartedException is not translated.
		/// </summary>
		public DeviceInfo GetDeviceInfo()
		{
			lock (TransactionOperationLock)
			{
				return device.GetDeviceInfo().ConvertToBrarovo();
			}
		}
		
		public void Start()
		{
			lock (TransactionOperationLock)
				device.Start();
		}

		public void Stop()
		{
			lock (TransactionOperationLock)
				device.Stop();
		}

		public void Setup(DeviceSettings settings)
		{
			lock (TransactionOperationLock)
				device.Setup(settings.ConvertToApi(DeviceId));
		}

		public void RemoveDevice()
		{
			lock (TransactionOperationLock)
				device.RemoveDevice();
		}

		/// <summary>
		/// A plain property that is not guarded by the lock.
		/// </summary>
		public DeviceStateCode State { get; set; }

		public override string ToString()
		{
			lock (TransactionOperationLock)
			{
				return device.DeviceName;
			}
		}
		
		/// <summary>
		/// Runs the action as a Func that returns Unit, so both overloads share one catch block.
		/// </summary>
		private static void WrapExpectedExceptions(Action action)
		{
			WrapExpectedExceptions(() =>
			{
				action();
				return Unit.Default;
			});
		}

		/// <summary>
		/// Only DeviceNotStartedException is translated, with the original passed to the new
		/// exception; any other exception propagates unchanged.
		/// </summary>
		private static T WrapExpectedExceptions<T>(Func<T> func)
		{
			try
			{
				return func();
			}
			catch (DeviceNotStartedException exception)
			{
				throw new IxteMex.Api.Exceptions.DeviceNotStartedWrapperException(exception);
			}
		}
		
		/// <summary>
		/// The lock is taken inside the wrapping, so it is already released when the exception is
		/// translated.
		/// </summary>
		protected T SafeExecute<T>(Func<T> func)
		{
			return WrapExpectedExceptions(() =>
			{
				lock (TransactionOperationLock)
				{
					return func();
				}
			});
		}

		protected void SafeExecute(Action action)
		{
			WrapExpectedExceptions(() =>
			{
				lock (TransactionOperationLock)
				{
					action();
				}
			});
		}
	}
}

/*
 * Static entry point that resolves IFrontDeliveryServiceClientFactory from DiHelper.Container on
 * every access and returns that factory's DeliveryOrdersFrontService. Whether callers share one
 * proxy therefore depends on the container registration and on the factory's own lazy field.
 */
namespace Brarovo.Data
{
using NodaTime;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;

	public interface IFrontDeliveryServiceClientFactory
	{
		IDeliveryOrdersFrontService DeliveryOrdersFrontService { get; }
	}

	public static class FrontDeliveryServiceClientFactory
	{
		private static IFrontDeliveryServiceClientFactory Instance
		{
			get { return DiHelper.Container.Resolve<IFrontDeliveryServiceClientFactory>(); }
		}

		public static IDeliveryOrdersFrontService DeliveryOrdersFrontService
		{
			get { return Instance.DeliveryOrdersFrontService; }
		}
	}
}

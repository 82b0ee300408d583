/*
 * Supplies background image bytes from an in-memory copy, a cached file in the home folder or an
 * embedded default, in that order. Init builds the cache path and subscribes to cafe setup
 * changes. When the setup's image id differs from the one saved in the server info, it downloads
 * the image, writes the file and saves the new id. Init must run before Image is read, because it
 * sets the cache path.
 */
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;

namespace Brarovo.CashServer.Services
{
	public sealed class BackgroundImageService : IBackgroundImageService, IInitable, IDisposable
	{
		private readonly ICashServer cashServer;
		private readonly IConfigService configService;
		private readonly IEntitiesManager entitiesManager;
		private readonly IServiceClientFactory serviceClientFactory;
		private IDisposable subscription;
		private string imageCashName;
		private byte[] image;
		private const string DefaultImagePath = "Brarovo.CashServer.Resources.BackgroundImage.jpg";
		private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger(typeof(BackgroundImageService));

		public BackgroundImageService(ICashServer cashServer, IConfigService configService, IEntitiesManager entitiesManager, IServiceClientFactory serviceClientFactory)
		{
			this.cashServer = cashServer;
			this.configService = configService;
			this.entitiesManager = entitiesManager;
			this.serviceClientFactory = serviceClientFactory;
		}

		public void Init()
		{
			imageCashName = Path.Combine(HomePathHelper.HomePath, "background.png");
			// StartWith checks the current setup at once. DistinctUntilChanged drops repeated ids.
			// Where skips an id the server info already records. ObserveOn runs downloads on the
			// task pool.
			subscription = entitiesManager.ServerEntities.GetObserverableFor<ICafeSetup>().Select((EntityChangedEventArgs<ICafeSetup> e) => e.Entity).StartWith(configService.CafeSetup.Instance).Select((ICafeSetup cafeSetup) => cafeSetup.BackgroundImageId)
				.DistinctUntilChanged()
				.Where((Guid imageId) => imageId != cashServer.ServerInfo.BackgroundImageId)
				.ObserveOn(TaskPoolScheduler.Default)
				.Subscribe(UpdateBackgroundImage);
		}

		public void Dispose()
		{
			subscription?.Dispose();
		}

		public byte[] Image
		{
			get
			{
				// After the id is cleared, image is an empty array, not null, so the embedded
				// default is not loaded again.
				if (image != null)
				{
					return image;
				}
				if (!File.Exists(imageCashName))
				{
					Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(DefaultImagePath);
					// If the resource is missing, image stays null and each later get searches
					// again.
					if (manifestResourceStream != null)
					{
						using (MemoryStream memoryStream = new MemoryStream())
						{
							manifestResourceStream.CopyTo(memoryStream);
							image = memoryStream.ToArray();
						}
					}
				}
				else
				{
					try
					{
						image = File.ReadAllBytes(imageCashName);
					}
					catch (Exception arg)
					{
						// A failed read leaves image null, so the next get retries the file.
						Log.Error($"Cannot read '{imageCashName}': {arg}");
					}
				}
				return image;
			}
		}

		private void UpdateBackgroundImage(Guid imageId)
		{
			ICashServerInfo serverInfo = cashServer.ServerInfo;
			// An empty id means no image. The file is removed and the empty id is saved, so Where
			// skips it later.
			if (imageId == Guid.Empty)
			{
				File.Delete(imageCashName);
				image = Array.Empty<byte>();
				serverInfo.BackgroundImageId = imageId;
				cashServer.SaveServerInfo();
			}
			else
			{
				string base64Image = string.Empty;
				try
				{
					base64Image = serviceClientFactory.BrarovoSetupService.GetBrarovoImage(imageId).CallSync();
				}
				catch (BrarovoException)
				{
				}
				catch (IOException)
				{
				}
				catch (BrarovoServiceException)
				{
				}
				// These fetch errors are swallowed and leave the string empty, so nothing is
				// written and the saved id is unchanged.
				if (base64Image.Length > 0)
				{
					try
					{
						byte[] bytes = Convert.FromBase64String(base64Image);
						File.WriteAllBytes(imageCashName, bytes);
						image = bytes;
					}
					catch (Exception arg)
					{
						Log.Error($"Cannot write '{imageCashName}': {arg}");
						return;
					}
					// The id is saved only after a successful write, so a failed write is retried
					// when the same id is emitted again after a restart.
					serverInfo.BackgroundImageId = imageId;
					cashServer.SaveServerInfo();
				}
			}
		}
	}
}

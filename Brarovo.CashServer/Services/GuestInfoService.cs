using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис доступа к информации о гостях.
	/// </summary>
	internal sealed class GuestInfoService : ServiceBase, IGuestInfoService, IGuestInfoProvider
	{
		/// <summary>
		/// Список провайдеров инфо о гостях.
		/// </summary>
		private readonly List<IGuestInfoProvider> providers = new List<IGuestInfoProvider>();

		public GuestInfoService(IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		#region IGuestInfoProvider members

		/// <summary>
		/// Получает остатки по всем активным бонусным картам, найденным по <paramref name="cardTrack"/>.
		/// </summary>
		/// <param name="cardTrack">Трек карты.</param>
		/// <param name="errorForUser">Возвращает ошибку для пользователя.</param>
		public List<Pair<string, decimal>> GetGuestBalance(string cardTrack, out string errorForUser)
		{
			if (cardTrack == null)
			{
				throw new ArgumentNullException(nameof(cardTrack));
			}

			// Without a registered provider the query fails instead of returning an empty list.
			if (providers.Count == 0)
			{
				throw new GuestInfoProviderUnavailableException();
			}

			// Registration allows at most one provider, so the first is the only one consulted.
			return providers[0].GetGuestBalance(cardTrack, out errorForUser);
		}

		#endregion

		public void RegisterGuestInfoProvider(IGuestInfoProvider provider)
		{
			if (provider == null)
			{
				throw new ArgumentNullException(nameof(provider));
			}

			// A second registration throws, even for the same provider instance.
			if (providers.Count > 0)
			{
				throw new NotSupportedException("Service already has registered provider");
			}

			providers.Add(provider);
		}
	}
}

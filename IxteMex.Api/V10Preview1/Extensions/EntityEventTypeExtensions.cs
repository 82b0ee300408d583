/*
 * Translates cash-server entity event types into the API's EntityEventType. It uses a dictionary
 * that the static constructor builds once, before the first call. ToApi is a plain lookup in that
 * table.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Расширения для типа <see cref="Brarovo.CashServer.Services.EntityEventType"/>
	/// </summary>
    internal static class EntityEventTypeExtensions
	{
		/// <summary>
		/// Соответствия типов событий с ресторанными
		/// </summary>
		private static readonly Dictionary<Brarovo.CashServer.Services.EntityEventType, IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityEventType> FrontEntityEventTypeToApiEntityEventType;

		/// <summary>
		/// Преобразует тип события ресторана в API-тип
		/// </summary>
		public static IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityEventType ToApi(this Brarovo.CashServer.Services.EntityEventType entityEventType)
		{
			// A value missing from the table throws KeyNotFoundException instead of returning a
			// default.
			return FrontEntityEventTypeToApiEntityEventType[entityEventType];
		}

		/// <summary>
		/// Статический конструктор <see cref="EntityEventTypeExtensions"/>
		/// </summary>
		static EntityEventTypeExtensions()
		{
			// There are three pairs. Created and Updated keep their names, but the server's
			// Removed becomes the API's Deleted.
			FrontEntityEventTypeToApiEntityEventType = new Dictionary<Brarovo.CashServer.Services.EntityEventType, IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityEventType>
			{
				{ Brarovo.CashServer.Services.EntityEventType.Created, IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityEventType.Created },
				{ Brarovo.CashServer.Services.EntityEventType.Updated, IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityEventType.Updated },
				{ Brarovo.CashServer.Services.EntityEventType.Removed, IxteMexApiV10Preview1::IxteMex.Api.Data.Common.EntityEventType.Deleted },
			};
		}
	}
}

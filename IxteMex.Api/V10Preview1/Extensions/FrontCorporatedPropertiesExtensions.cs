/*
 * Exposes restaurant corporate settings to the API. Two dictionaries, built once by the static
 * constructor, translate server enums into API enums. GetApiOrderTypeFillRequirements and
 * GetCanDeleteOrdersOutOfSession read their values from the global cafe setup through
 * ServiceFactory.Instance, not from their argument. GetLegalAddressDetailed builds an API
 * LegalAddress from the argument's DetailedAddress.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;

using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using LegalAddress = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.LegalAddress;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расширения для <see cref= "OrderTypeFillRequirements" />
	/// </summary>
	internal static class FrontCorporatedPropertiesExtensions
	{
		/// <summary>
		/// Таблица соответствия серверных типов <see cref= "Brarovo.CashServer.Services.Data.OrderTypeFillRequirements" /> типам API
		/// </summary>
		private static readonly Dictionary<Brarovo.CashServer.Services.Data.OrderTypeFillRequirements, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderTypeFillRequirements> CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements;

        /// <summary>
        /// Таблица соответствия серверных настроек <see cref="CafeSessionCanDeleteOrdersOutOfSessionSetup"/> настройкам API <see cref="CanDeleteOrdersOutOfCafeSession"/>
        /// </summary>
        private static readonly Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession> CanDeleteOrdersWithoutSessionToApiEnum;

		/// <summary>
		/// Статический конструктор типа <see cref="FrontCorporatedPropertiesExtensions" />
		/// </summary>
		static FrontCorporatedPropertiesExtensions()
		{
			// There are four pairs. The server names Deliveries, Hall, Outside and TakeOut map to
			// DESKTOP_HOME_DELIVERY, DESKTOP_INSIDE, DESKTOP_OUTSIDE and DESKTOP_TAKEOUT.
			CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements = new Dictionary<Brarovo.CashServer.Services.Data.OrderTypeFillRequirements, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderTypeFillRequirements>
			{
				{ Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.Deliveries, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.DESKTOP_HOME_DELIVERY },
				{ Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.Hall, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.DESKTOP_INSIDE },
				{ Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.Outside, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.DESKTOP_OUTSIDE },
				{ Brarovo.CashServer.Services.Data.OrderTypeFillRequirements.TakeOut, IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderTypeFillRequirements.DESKTOP_TAKEOUT }
			};

	        // There are three settings. WITHOUT_WRITEOFF_ONLY becomes AllowedOnlyWithoutWriteoff,
	        // and ALL becomes Allowed.
	        CanDeleteOrdersWithoutSessionToApiEnum = new Dictionary<CafeSessionCanDeleteOrdersOutOfSessionSetup, CanDeleteOrdersOutOfCafeSession> {
	            {CafeSessionCanDeleteOrdersOutOfSessionSetup.NOT_ALLOWED, CanDeleteOrdersOutOfCafeSession.NotAllowed},
	            {CafeSessionCanDeleteOrdersOutOfSessionSetup.WITHOUT_WRITEOFF_ONLY, CanDeleteOrdersOutOfCafeSession.AllowedOnlyWithoutWriteoff},
	            {CafeSessionCanDeleteOrdersOutOfSessionSetup.ALL, CanDeleteOrdersOutOfCafeSession.Allowed}
	        };
		}


		/// <summary>
		/// Возвращает заполняемость полей API для типа заказа
		/// </summary>
		/// <param name="frontCorporatedProperties">Свойства корпоративной версии ресторана</param>
		public static IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.OrderTypeFillRequirements GetApiOrderTypeFillRequirements(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties frontCorporatedProperties)
		{
			// The key comes from the current cafe setup, and frontCorporatedProperties is not
			// consulted. A setup value missing from the table throws KeyNotFoundException.
			var result = CashServerOrderTypeFillRequirementsToApiOrderTypeFillRequirements[Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.OrderTypeFillRequirements];
			return result;
		}

        /// <summary>
        /// Возвращает возможность анулирования заказов вне сессии
        /// </summary>
        /// <param name="frontCorporatedProperties">Свойства корпоративной версии ресторана</param>
        public static CanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersOutOfSession(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties frontCorporatedProperties)
	    {
	        // This also reads the cafe setup's session settings rather than the argument. An
	        // unmapped value throws KeyNotFoundException.
	        return CanDeleteOrdersWithoutSessionToApiEnum[Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.CafeSessionSettings.CanDeleteOrdersOutOfSession];
	    }

		/// <summary>
		/// Возвращает фактический адрес компании
		/// </summary>
		/// <param name="frontCorporatedProperties">Свойства корпоративной версии ресторана</param>
	    public static LegalAddress GetLegalAddressDetailed(this Brarovo.CashServer.Services.Data.IFrontCorporatedProperties frontCorporatedProperties)
	    {
		    // When no detailed address is set, callers get null instead of an empty LegalAddress.
		    if (frontCorporatedProperties.DetailedAddress == null)
			    return null;

			// Six address fields are copied one by one, and the API's ZipCode is taken from the
			// server's ZipCode.
			var result = new LegalAddress
				{
					ZipCode = frontCorporatedProperties.DetailedAddress.ZipCode,
					Country = frontCorporatedProperties.DetailedAddress.Country,
					City = frontCorporatedProperties.DetailedAddress.City,
					Street = frontCorporatedProperties.DetailedAddress.Street,
					House = frontCorporatedProperties.DetailedAddress.House,
					Building = frontCorporatedProperties.DetailedAddress.Building
				};

		    return result;
	    }
	}
}

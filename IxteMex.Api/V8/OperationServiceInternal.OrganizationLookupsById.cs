extern alias IxteMexApiV8;
using System;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V8 {
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Maps a plugin-facing device code back to the cash-server entity with the same Id. A null
        /// argument throws ArgumentNullException, and an Id with no server entity throws
        /// EntityNotFoundException reported against the plugin-facing type, so the caller never
        /// gets null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(IxteMexApiV8::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode) {
            // The trace check is read once per call so the Guid and both interpolated messages are
            // built only when trace is on. When it is off, callId stays empty and nothing else
            // here depends on it.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The same callId ends both the Start and End lines, so the two entries of one call
            // can be paired in a log where calls from several plugins interleave.
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                // The argument is logged with ?.Id before the null check, so a null argument still
                // leaves a Start line with an empty id. Such a call throws before reaching the End
                // line, so a Start without a matching End marks a call that threw.
                Log.Trace($"Start method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{plugin.Name}” with outerEconomicActivityNomenclatureCode=\"{outerEconomicActivityNomenclatureCode?.Id}\" ({callId})");
            }
            if (outerEconomicActivityNomenclatureCode is null) {
                throw new System.ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
            }
            // The lookup uses only the Id of the plugin object. Any other state the plugin object
            // carries plays no part in choosing the result.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
            if(result is null) {
                // The exception names the plugin-facing interface, not the server one, so the
                // plugin sees the missing entry in terms of the API it called.
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode));
            }
            if (isTraceEnabled) {
                // This End line is written only when the entity was found. A missing entity ends
                // the call at the throw above with no End line.
                Log.Trace($"End method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

        /// <summary>
        /// This does the same lookup as GetOuterEconomicActivityNomenclatureCodeSource, but a
        /// missing entity comes back as null instead of throwing. A null argument still throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(IxteMexApiV8::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{plugin.Name}” with outerEconomicActivityNomenclatureCode=\"{outerEconomicActivityNomenclatureCode?.Id}\" ({callId})");
            }
            if (outerEconomicActivityNomenclatureCode is null) {
                throw new System.ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
            }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
            if (isTraceEnabled) {
                // The result may be null here, and the End line then shows an empty value.
                Log.Trace($"End method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }


        /// <summary>
        /// Maps a plugin-facing waiter team back to the server entity with the same Id. A null
        /// argument throws ArgumentNullException, and an unknown Id throws EntityNotFoundException,
        /// so the result is never null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IWaiterTeam GetWaiterTeamSource(IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method GetWaiterTeamSource from plugin “{plugin.Name}” with waiterTeam=\"{waiterTeam?.Id}\" ({callId})");
            }
            if (waiterTeam is null) {
                throw new System.ArgumentNullException(nameof(waiterTeam));
            }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id);
            if(result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(waiterTeam.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam));
            }
            if (isTraceEnabled) {
                Log.Trace($"End method GetWaiterTeamSource from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

        /// <summary>
        /// This variant of GetWaiterTeamSource returns null for an unknown Id, but a null argument
        /// still throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamSource(IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetWaiterTeamSource from plugin “{plugin.Name}” with waiterTeam=\"{waiterTeam?.Id}\" ({callId})");
            }
            if (waiterTeam is null) {
                throw new System.ArgumentNullException(nameof(waiterTeam));
            }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id);
            if (isTraceEnabled) {
                Log.Trace($"End method TryGetWaiterTeamSource from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		#region Execute interface IOperationServiceInternal

		/// <summary>
		/// Метод возвращает пользователя по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемого пользователя.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Security.IUser"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Security.IUser TryGetUserById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetUserById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			// A Guid cannot be null, so no argument check is needed. Guid.Empty or an unknown id
			// goes straight to the lookup and yields a null source.
			var userSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            // A new Projector is made on every call. The null check in GetUserById relies on
            // CreateFrom giving null when the source is null, since this method returns whatever
            // CreateFrom gives.
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(userSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetUserById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает пользователя по его идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемого пользователя.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемый пользователь не найден.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Security.IUser"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Security.IUser GetUserById(System.Guid id) {
			// TryGetUserById already writes the trace lines, so this wrapper adds only the
			// not-found check. The throw happens after the End line with a null result has been
			// logged.
			var result = TryGetUserById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Security.IUser));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает роль по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой роли.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Security.IRole"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Security.IRole TryGetRoleById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetRoleById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var roleSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            // As with users, a missing role reaches CreateFrom as null, and GetRoleById turns a
            // null result into EntityNotFoundException.
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(roleSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetRoleById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает роль по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой роли.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая роль не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Security.IRole"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Security.IRole GetRoleById(System.Guid id) {
			var result = TryGetRoleById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Security.IRole));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает стол по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемого стола.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable TryGetTableById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetTableById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var tableSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(tableSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetTableById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает стол по его идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемого стола.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемый стол не найден.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable GetTableById(System.Guid id) {
			var result = TryGetTableById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает секцию по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой секции.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection TryGetRestaurantSectionById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetRestaurantSectionById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var restaurantSectionSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(restaurantSectionSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetRestaurantSectionById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает секцию по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой секции.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая секция не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection GetRestaurantSectionById(System.Guid id) {
			var result = TryGetRestaurantSectionById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает терминальную группу по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой терминальной группы.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup TryGetTerminalsGroupById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetTerminalsGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			// The server type here is IGroup while the plugin type is ITerminalsGroup. The
			// projection from the one to the other is done by CreateFrom.
			var terminalsGroupSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(terminalsGroupSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetTerminalsGroupById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает терминальную группу по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой терминальной группы.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая терминальная группа не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup GetTerminalsGroupById(System.Guid id) {
			var result = TryGetTerminalsGroupById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminalsGroup));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает терминал по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемого терминала.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal TryGetTerminalById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetTerminalById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var terminalSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(terminalSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetTerminalById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает терминал по его идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемого терминала.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемый терминал не найден.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal GetTerminalById(System.Guid id) {
			var result = TryGetTerminalById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает концепцию по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой концепции.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.IConception"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.IConception TryGetConceptionById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetConceptionById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var conceptionSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(conceptionSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetConceptionById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает концепцию по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой концепции.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая концепция не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.IConception"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.IConception GetConceptionById(System.Guid id) {
			var result = TryGetConceptionById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.IConception));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает точку продаж по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой точки продаж.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetPointOfSaleById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var pointOfSaleSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(pointOfSaleSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetPointOfSaleById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает точку продаж по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой точки продаж.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая точка продаж не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale GetPointOfSaleById(System.Guid id) {
			var result = TryGetPointOfSaleById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.IPointOfSale));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает тип заказа по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемого типа заказа.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType TryGetOrderTypeById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetOrderTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var orderTypeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(orderTypeSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetOrderTypeById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает тип заказа по его идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемого типа заказа.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемый тип заказа не найден.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType GetOrderTypeById(System.Guid id) {
			var result = TryGetOrderTypeById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Organization.IOrderType));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает продукт по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемого продукта.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct TryGetProductById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetProductById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			// Every remaining Try method follows the same pattern: a trace Start line, a lookup of
			// the server type by id, a projection with a fresh Projector, and a trace End line.
			// Each paired Get method throws EntityNotFoundException with the plugin-facing type
			// when the projection gives null.
			var productSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(productSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetProductById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает продукт по его идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемого продукта.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемый продукт не найден.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct GetProductById(System.Guid id) {
			var result = TryGetProductById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает группу продуктов по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой группы продуктов.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup TryGetProductGroupById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetProductGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var productGroupSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(productGroupSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetProductGroupById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает группу продуктов по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой группы продуктов.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая группа продуктов не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup GetProductGroupById(System.Guid id) {
			var result = TryGetProductGroupById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductGroup));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает категорию продуктов по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой категории продуктов.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory TryGetProductCategoryById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetProductCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var productCategorySource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(productCategorySource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetProductCategoryById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает категорию продуктов по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой категории продуктов.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая категория продуктов не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory GetProductCategoryById(System.Guid id) {
			var result = TryGetProductCategoryById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает категорию ингредиентов по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой категории ингредиентов.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory TryGetProductItemCategoryById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetProductItemCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var productItemCategorySource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(productItemCategorySource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetProductItemCategoryById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает категорию ингредиентов по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой категории ингредиентов.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая категория ингредиентов не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory GetProductItemCategoryById(System.Guid id) {
			var result = TryGetProductItemCategoryById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает шкалу продуктов по её идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемой шкалы продуктов.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale TryGetProductScaleById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetProductScaleById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var productScaleSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(productScaleSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetProductScaleById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает шкалу продуктов по её идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемой шкалы продуктов.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемая шкала продуктов не найдена.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale GetProductScaleById(System.Guid id) {
			var result = TryGetProductScaleById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductScale));
            }
			return result;
		}

		/// <summary>
		/// Метод возвращает размер продукта по его идентификатору.
		/// </summary>
		/// <param name="id">Идентификатор требуемого размера продукта.</param>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize TryGetProductSizeById(System.Guid id) {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled) {
                Log.Trace($"Start method TryGetProductSizeById from plugin “{plugin.Name}” with id=\"{id}\" ({callId})");
            }

			var productSizeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id);
            var result = new IxteMex.Api.V8.Data.Projector().CreateFrom(productSizeSource);

            if (isTraceEnabled) {
                Log.Trace($"End method TryGetProductSizeById from plugin “{plugin.Name}” with {result} ({callId})");
            }
            return result;
        }

		/// <summary>
		/// Метод возвращает размер продукта по его идентификатору и выкидывает при его отсутствии исключение.
		/// </summary>
		/// <param name="id">Идентификатор требуемого размера продукта.</param>
		/// <exception cref="IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException">Требуемый размер продукта не найден.</exception>
		/// <returns>Объект интерфейса <see cref="IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize"/>.</returns>
		public IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize GetProductSizeById(System.Guid id) {
			var result = TryGetProductSizeById(id);
            if (result is null) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductSize));
            }
			return result;
		}

		#endregion

	}
}

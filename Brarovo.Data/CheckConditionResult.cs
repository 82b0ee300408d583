using Brarovo.Common.Services.DeliveryServices.Restrictions;
using System;

namespace Brarovo.Data
{
	/// <summary>
	/// Результат проверки возможности обслуживания для заказа, загруженного из интернет-магазина
	/// </summary>
	public class CheckConditionResult
	{
        /// <summary>
        /// Разрешено ли обслуживание
        /// </summary>
        public bool Allow { get; private set; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// Сообщение-предупреждение
        /// </summary>
        public string Attention { get; private set; }

        /// <summary>
        /// Длительность доставки
        /// </summary>
        public long? DeliveryDurationInMinutes { get; private set; }

        /// <summary>
        /// Местоположение для хоста
        /// </summary>
        public OrderLocation Location { get; set; }

        /// <summary>
        /// Данные по терминалу, которые подходят под условие
        /// </summary>
        public IDeliveryRestrictionItem AllowedItem { get; set; }

        /// <summary>
        /// Идентификатор терминала, осуществляющего доставку
        /// </summary>
        public Guid? DeliveryTerminalId { get; set; }

        /// <summary>
        /// Хэш для запроса дли кэширование запросов по доставке.
        /// </summary>
        public string DeliveryRestrictionsRequestHash { get; set; }

        /// <summary>
        /// Время доставки по умолчанию для терминала, которое не будет превышено, даже если отправка будет осуществляться ближе к концу рабочего дня.
        /// </summary>
        public long? DefaultTerminalDeliveryDurationInMinutes { get; set; }

        /// <summary>
        /// Идентификатор адреса, по которому произошла выборка extensions. Либо адрес с которым совпали рестрикшены, либо адрес по которому осуществляется доставка.
        /// </summary>
        public string AddressExternalId { get; set; }

        /// <summary>
        /// Цена доставки, по рестрикшенам и зонам.
        /// </summary>
        public decimal? DeliveryCost { get; set; }

        /// <summary>
        /// Идентификатор продукта доставки. Который будет показан в чеке в строчке доставки.
        /// </summary>
        public Guid? DeliveryServiceProductId { get; set; }

        /// <summary>
        /// Зона доставки.
        /// </summary>
        public string Zone { get; set; }

		/// <summary>
		/// Private so that results without the full constructor come only from the factories below,
		/// which alone set the private-setter Allow, Error, Attention and
		/// DeliveryDurationInMinutes.
		/// </summary>
		private CheckConditionResult()
		{  
		}

        /// <summary>
        /// Конструктор со всеми атрибутами
        /// </summary>
        public CheckConditionResult(bool allow, string error, string attention, long? deliveryDurationInMinutes, OrderLocation location, IDeliveryRestrictionItem allowedItem,
            Guid? deliveryTerminalId, string deliveryRestrictionsRequestHash, long? defaultTerminalDeliveryDurationInMinutes, string addressExternalId, decimal? deliveryCost,
            Guid? deliveryServiceProductId, string zone)
        {
            // Every value is stored exactly as given, with no checks, so Allow can be false while
            // a cost, zone or terminal is still present.
            Allow = allow;
            Error = error;
            Attention = attention;
            DeliveryDurationInMinutes = deliveryDurationInMinutes;
            AllowedItem = allowedItem;
            DeliveryTerminalId = deliveryTerminalId;
            DeliveryRestrictionsRequestHash = deliveryRestrictionsRequestHash;
            DefaultTerminalDeliveryDurationInMinutes = defaultTerminalDeliveryDurationInMinutes;
            Location = location;
            AddressExternalId = addressExternalId;
            DeliveryCost = deliveryCost;
            DeliveryServiceProductId = deliveryServiceProductId;
            Zone = zone;
        }

        /// <summary>
        /// A rejection still carries a delivery duration, because this parameter is not nullable.
        /// Cost, zone, terminal and allowed item stay null.
        /// </summary>
        public static CheckConditionResult Reject(string error, long deliveryDurationInMinutes, string addressExternalId = null, OrderLocation orderLocation = null)
		{
			return new CheckConditionResult
			{
				Allow = false, 
                Error = error, 
                DeliveryDurationInMinutes = deliveryDurationInMinutes,
                AddressExternalId = addressExternalId,
                Location = orderLocation,
			};
		}

        /// <summary>
        /// Allowed result with no data at all: DeliveryDurationInMinutes is null, unlike every
        /// other factory.
        /// </summary>
        public static CheckConditionResult CreateAllow()
        {
            return new CheckConditionResult
            { 
                Allow = true, 
            };
        }

        /// <summary>
        /// Простой конструктор без DeliveryTerminalId для response в RestrictionHost, где мы терминал не обрабатываем
        /// </summary>
        public static CheckConditionResult CreateAllow(long deliveryDurationInMinutes, string attention = null)
        {
            return new CheckConditionResult 
            { 
                Allow = true, 
                DeliveryDurationInMinutes = deliveryDurationInMinutes,
                Attention = attention,
            };
        }

        /// <summary>
        /// A null item is accepted: AllowedItem and DeliveryServiceProductId then both stay null,
        /// and the result is still allowed.
        /// </summary>
        public static CheckConditionResult CreateAllow(IDeliveryRestrictionItem item, long deliveryDurationInMinutes)
        {
            return new CheckConditionResult
            {
                Allow = true,
                AllowedItem = item,
                DeliveryServiceProductId = item?.DeliveryServiceProductId,
                DeliveryDurationInMinutes = deliveryDurationInMinutes,
            };
        }

        /// <summary>
        /// Конструктор для CheckDeliveryCondition сервера
        /// </summary>
        public static CheckConditionResult CreateAllow(Guid? deliveryTerminalId, long deliveryDurationInMinutes,
            string addressExternalId, OrderLocation location)
        {
            return new CheckConditionResult
            { 
                Allow = true, 
                DeliveryTerminalId = deliveryTerminalId, 
                DeliveryDurationInMinutes = deliveryDurationInMinutes,
                AddressExternalId = addressExternalId,
                Location = location
            };
        }

        public string ToShortLogString()
        {
            return $"Allow={Allow}, Error={Error}, Attention={Attention}, DeliveryDurationInMinutes={DeliveryDurationInMinutes}, Zone={(Zone ?? AllowedItem?.Zone)?.Replace('\n', ' ')}";
        }

        public string ToFullLogString()
        {
            return $"{ToShortLogString()}, Location=({Location?.Latitude}, {Location?.Longitude}), DeliveryTerminalId={DeliveryTerminalId}, " +
                   $"DefaultTerminalDeliveryDurationInMinutes={DefaultTerminalDeliveryDurationInMinutes}, AddressExternalId={AddressExternalId}, " +
                   $"DeliveryCost={DeliveryCost}, DeliveryServiceProductId={DeliveryServiceProductId}, Hash={DeliveryRestrictionsRequestHash}";
        }
	}
}

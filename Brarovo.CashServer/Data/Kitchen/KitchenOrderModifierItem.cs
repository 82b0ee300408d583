#region
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Data;
#endregion

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Модификатор на кухне.
    /// <remarks>Неизменяемый.</remarks>
    /// </summary>
    [CashServerDataClass]
    internal sealed class KitchenOrderModifierItem : KitchenOrderItem, IKitchenOrderModifierItem
    {
        /// <summary>
        /// Отдельно или включен в состав блюда.
        /// </summary>
        private readonly bool isSeparate;


        /// <summary>
        /// Порядок подачи.
        /// </summary>
        private readonly CompoundOrderRank orderRank;


        /// <summary>
        /// Left false unless set; with DontSerializeIfDefaultValue a false value is not written
        /// out, so a missing field deserializes back to false.
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly bool amountIndependentOfParentAmount;


        [DontSerializeIfDefaultValue]
        private readonly bool isHidden;
        /// <summary>
        /// Идентификатор события продажи строки заказа.
        /// </summary>
        private readonly Guid itemSaleEventId;


        /// <summary>
        /// Вторичный идентификатор события продажи строки заказа.
        /// </summary>
        private readonly Guid? itemSaleEventIdSecondary;


        /// <summary>
        /// Идентификатор события приготовления строки заказа.
        /// </summary>
        private readonly Guid itemCookingEventId;


        /// <summary>
        /// Вторичный идентификатор события приготовления строки заказа.
        /// </summary>
        private readonly Guid? itemCookingEventIdSecondary;


        /// <summary>
        /// Готовое блюдо.
        /// </summary>
        [DefaultType(typeof(Product))]
        private readonly IProduct dish;


        /// <summary>
        /// Количество.
        /// </summary>
        private readonly decimal amount;


        /// <summary>
        /// Количество по умолчанию для модификаторов-конфигураций
        /// </summary>
        private readonly int defaultAmount;


        /// <summary>
        /// Флаг отображения на кухне для модификатров-конфигураций
        /// </summary>
        private readonly bool hideIfDefaultAmount;


        /// <see cref="IKitchenOrderItem.IsSeparate"/>
        public override bool IsSeparate
        {
            get { return isSeparate; }
        }


        /// <see cref="IKitchenOrderModifierItem.OrderRank"/>
        public CompoundOrderRank OrderRank
        {
            get { return orderRank; }
        }


        /// <see cref="IKitchenOrderModifierItem.AmountIndependentOfParentAmount"/>
        public bool AmountIndependentOfParentAmount
        {
            get { return amountIndependentOfParentAmount; }
        }


        /// <see cref="IKitchenOrderModifierItem.IsHidden"/>
        public bool IsHidden
        {
            get { return isHidden; }
        }


        /// <see cref="IKitchenOrderModifierItem.ItemSaleEventId"/>
        public Guid ItemSaleEventId
        {
            get { return itemSaleEventId; }
        }


        /// <see cref="IKitchenOrderModifierItem.ItemSaleEventIdSecondary"/>
        public Guid? ItemSaleEventIdSecondary
        {
            get { return itemSaleEventIdSecondary; }
        }


        /// <see cref="IKitchenOrderModifierItem.ItemCookingEventId"/>
        public Guid ItemCookingEventId
        {
            get { return itemCookingEventId; }
        }


        /// <see cref="IKitchenOrderModifierItem.ItemCookingEventIdSecondary"/>
        public Guid? ItemCookingEventIdSecondary
        {
            get { return itemCookingEventIdSecondary; }
        }


        /// <see cref="IKitchenOrderModifierItem.Dish"/>
        public IProduct Dish
        {
            get { return dish; }
        }


        /// <see cref="IKitchenOrderModifierItem.Amount"/>
        public decimal Amount
        {
            get { return amount; }
        }


        /// <summary>
        /// Used together with HideIfDefaultAmount; the constructor does not check it against
        /// Amount, so any integer is accepted.
        /// </summary>
        public int DefaultAmount
        {
            get { return defaultAmount; }
        }


        public bool HideIfDefaultAmount
        {
            get { return hideIfDefaultAmount; }
        }


        ///<summary>
        ///  Для десериализации.
        ///</summary>
        private KitchenOrderModifierItem() { }


        /// <summary>
        /// Инициализирует новый экземпляр <see cref="KitchenOrderModifierItem"/>.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="baseOrderItemId"><see cref="IKitchenOrderItem.BaseOrderItemId"/>.</param>
        /// <param name="kitchen"><see cref="IKitchenOrderItem.Kitchen"/>.</param>
        /// <param name="cookingPlaceType"><see cref="IKitchenOrderItem.CookingPlaceType"/>.</param>
        /// <param name="deleteTime"><see cref="IKitchenOrderItem.DeleteTime"/>.</param>
        /// <param name="cookingTime"><see cref="IKitchenOrderItem.CookingTime"/>.</param>
        /// <param name="isSeparate">Отдельно или включен в состав блюда.</param>
        /// <param name="orderRank">Порядок подачи.</param>
        /// <param name="amountIndependentOfParentAmount"><see cref="IKitchenOrderModifierItem.AmountIndependentOfParentAmount"/>.</param>
        /// <param name="itemSaleEventId"><see cref="IKitchenOrderModifierItem.ItemSaleEventId"/>.</param>
        /// <param name="itemSaleEventIdSecondary"><see cref="IKitchenOrderModifierItem.ItemSaleEventIdSecondary"/>.</param>
        /// <param name="itemCookingEventId"><see cref="IKitchenOrderModifierItem.ItemCookingEventId"/>.</param>
        /// <param name="itemCookingEventIdSecondary"><see cref="IKitchenOrderModifierItem.ItemCookingEventIdSecondary"/>.</param>
        /// <param name="dish"><see cref="IKitchenOrderModifierItem.Dish"/>.</param>
        /// <param name="amount"><see cref="IKitchenOrderModifierItem.Amount"/>.</param>
        /// <param name="defaultAmount"><see cref="IKitchenOrderModifierItem.DefaultAmount"/>.</param>
        /// <param name="hideIfDefaultAmount"><see cref="IKitchenOrderModifierItem.HideIfDefaultAmount"/>.</param>
        /// <param name="externalData"><see cref="IKitchenOrderItem.ExternalData"/>.</param>
        /// <exception cref="ArgumentNullException">Значения <paramref name="id"/> и <paramref name="baseOrderItemId"/> равны <see cref="Guid.Empty"/>.</exception>
        /// <exception cref="ArgumentNullException">
        /// Значения <paramref name="orderRank"/>, <paramref name="dish"/> равны <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">Значение <paramref name="kitchen"/> равно <c>null</c>, но <paramref name="cookingPlaceType"/> - нет.</exception>
        /// <exception cref="ArgumentException">Значение <paramref name="cookingPlaceType"/> равно <c>null</c>, но <paramref name="kitchen"/> - нет.</exception>
        public KitchenOrderModifierItem(
            Guid id, Guid baseOrderItemId, IRestaurantSection kitchen, ICookingPlaceType cookingPlaceType,
            DateTime? deleteTime, TimeSpan? cookingTime,
            ProductProcessingStatus processingStatus,
            DateTime? processing1BeginTime,
            DateTime? processing2BeginTime,
            DateTime? processing3BeginTime,
            DateTime? processing4BeginTime,
            DateTime? processingCompletedTime,
            DateTime? serveTime,
            DateTime? estimatedCookingBeginTime,
            Dictionary<string, ExternalDataItem> externalData,
            int revision,
            bool isSeparate, CompoundOrderRank orderRank, bool amountIndependentOfParentAmount, bool isHidden,
            Guid itemSaleEventId, Guid? itemSaleEventIdSecondary,
            Guid itemCookingEventId, Guid? itemCookingEventIdSecondary,
            IProduct dish, decimal amount, int defaultAmount, bool hideIfDefaultAmount)
            : base(id, baseOrderItemId, kitchen, cookingPlaceType, deleteTime, cookingTime,
            processingStatus,
            processing1BeginTime,
            processing2BeginTime,
            processing3BeginTime,
            processing4BeginTime,
            processingCompletedTime,
            serveTime,
            estimatedCookingBeginTime,
            externalData,
            revision)
        {
            // OrderRank and Dish are the only references checked here; the event ids are stored as
            // given, so Guid.Empty passes through unchanged.
            if (orderRank == null)
            {
                throw new ArgumentNullException("orderRank");
            }


            // GetCookingTime(bool) passes Dish to the cooking-time helper when no explicit time is
            // set, so a null dish is rejected at construction.
            if (dish == null)
            {
                throw new ArgumentNullException("dish");
            }


            // Fields are assigned only after both checks and the base constructor succeed, so no
            // half-built instance escapes a failed validation.
            this.isSeparate = isSeparate;
            this.orderRank = orderRank;
            this.amountIndependentOfParentAmount = amountIndependentOfParentAmount;
            this.isHidden = isHidden;
            this.itemSaleEventId = itemSaleEventId;
            this.itemSaleEventIdSecondary = itemSaleEventIdSecondary;
            this.itemCookingEventId = itemCookingEventId;
            this.itemCookingEventIdSecondary = itemCookingEventIdSecondary;
            this.dish = dish;
            this.amount = amount;
            this.defaultAmount = defaultAmount;
            this.hideIfDefaultAmount = hideIfDefaultAmount;
        }


        /// <see cref="IKitchenOrderModifierItem.GetCookingTime"/>
        public override TimeSpan? GetCookingTime()
        {
            // A modifier that is part of a dish has no cooking time of its own; asking for one is
            // an error rather than a null, which keeps null meaning "not set" for separate
            // modifiers.
            if (!isSeparate)
            {
                throw new InvalidOperationException("Cooking time isn't defined for dependent modifier.");
            }


            return CookingTime;
        }

        /// <summary>
        /// Same rule as the parameterless overload, but this one never returns null: an explicit
        /// CookingTime wins, and otherwise the time is looked up for the dish and cooking place,
        /// depending on peak hours.
        /// </summary>
        public override TimeSpan GetCookingTime(bool isTimePeak)
        {
            if (!isSeparate)
            {
                throw new InvalidOperationException("Cooking time isn't defined for dependent modifier.");
            }


            var cookingTime = CookingTime;
            // An explicit value takes priority even when isTimePeak is true; for example a stored
            // 00:07:00 is returned for both peak and off-peak calls.
            if (cookingTime.HasValue) return cookingTime.Value;

            return CookingTimeHelper.GetCookingRequiredTime(isTimePeak, Dish, CookingPlaceType);
        }
    }
}

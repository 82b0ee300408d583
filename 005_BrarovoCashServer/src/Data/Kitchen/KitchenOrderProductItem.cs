#region
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Data;
#endregion

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Блюдо на кухне.
    /// <remarks>Неизменяемый.</remarks>
    /// </summary>
    [CashServerDataClass]
    internal sealed class KitchenOrderProductItem : KitchenOrderCookingItem, IKitchenOrderProductItem
    {
        /// <summary>
        /// Готовое блюдо.
        /// </summary>
        [DefaultType(typeof(Product))]
        private readonly IProduct dish;


        /// <summary>
        /// Идентификатор события продажи строки заказа.
        /// </summary>
        private readonly Guid itemSaleEventId;


        /// <summary>
        /// Идентификатор события приготовления строки заказа.
        /// </summary>
        private readonly Guid itemCookingEventId;


        /// <summary>
        /// Можно ли в молмент помощника менять количество готовых блюд.
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly bool canChangeCookedDishAmount;


        /// <summary>
        /// Количество.
        /// </summary>
        private readonly decimal amount;


        /// <see cref="IKitchenOrderProductItem.Dish"/>
        public IProduct Dish
        {
            get { return dish; }
        }


        /// <see cref="IKitchenOrderProductItem.ItemSaleEventId"/>
        public Guid ItemSaleEventId
        {
            get { return itemSaleEventId; }
        }


        /// <see cref="IKitchenOrderProductItem.ItemCookingEventId"/>
        public Guid ItemCookingEventId
        {
            get { return itemCookingEventId; }
        }


        /// <see cref="IKitchenOrderProductItem.CanChangeCookedDishAmount"/>
        public bool CanChangeCookedDishAmount
        {
            get { return canChangeCookedDishAmount; }
        }


        /// <see cref="IKitchenOrderProductItem.Amount"/>
        public decimal Amount
        {
            get { return amount; }
        }


        /// <see cref="IKitchenOrderProductItem.Modifiers"/>
        public IReadOnlyList<IKitchenOrderModifierItem> Modifiers
        {
            get { return modifiers; }
        }


        /// <summary>
        /// Отмеченные состояния блюда 
        /// </summary>
        [DefaultCollectionItemType(typeof(KitchenOrderModifierItem))]
        private readonly IReadOnlyList<IKitchenOrderModifierItem> modifiers = Array.Empty<IKitchenOrderModifierItem>();    


        ///<summary>
        ///  Для десериализации.
        ///</summary>
        private KitchenOrderProductItem() { }
            

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="KitchenOrderProductItem"/>.
        /// </summary>
        /// <param name="id">Уникальный идентификатор.</param>
        /// <param name="baseOrderItemId"><see cref="KitchenOrderItem.BaseOrderItemId"/>.</param>
        /// <param name="kitchen"><see cref="KitchenOrderItem.Kitchen"/>.</param>
        /// <param name="cookingPlaceType"><see cref="KitchenOrderItem.CookingPlaceType"/>.</param>
        /// <param name="deleteTime"><see cref="KitchenOrderItem.DeleteTime"/>.</param>
        /// <param name="cookingTime"><see cref="KitchenOrderItem.CookingTime"/>.</param>
        /// <param name="processingStatus">Статус приготовления строки заказа.</param>        
        /// <param name="processing1BeginTime">Время начала процесса приготовления.</param>        
        /// <param name="processing2BeginTime">Время начала процесса корректировки.</param>        
        /// <param name="processing3BeginTime">Время начала процесса доготовки.</param>        
        /// <param name="processing4BeginTime">Время начала процесса дополнительной обработки.</param>
        /// <param name="processingCompletedTime">Дата завершения процесса приготовления.</param>        
        /// <param name="serveTime">Дата выдачи.</param>
        /// <param name="estimatedCookingBeginTime">Ожидаемое время начала приготовления заказа.</param>
        /// <param name="externalData"><see cref="KitchenOrderItem.ExternalData"/>.</param>
        /// <param name="course"><see cref="IKitchenOrderProductItem.Course"/>.</param>
        /// <param name="printTime"><see cref="IKitchenOrderProductItem.PrintTime"/>.</param>
        /// <param name="serveGroupNumber"><see cref="IKitchenOrderProductItem.ServeGroupNumber"/>.</param>
        /// <param name="orderRank"><see cref="IKitchenOrderProductItem.OrderRank"/>.</param>
        /// <param name="guestName">Имя текущего гостя.</param>
        /// <param name="cookingCompleteTimeByCourse"><see cref="IKitchenOrderProductItem.CookingCompleteTimeByCourse"/>.</param>
        /// <param name="isCookingStarted"><see cref="IKitchenOrderProductItem.IsCookingStarted"/>.</param>
        /// <param name="comment"><see cref="IKitchenOrderProductItem.Comment"/>.</param>
        /// <param name="productSize"><see cref="IKitchenOrderProductItem.ProductSize"/>.</param>
        /// <param name="zeroAmountModifiersData">Данные об удаленных нуль-модификаторах <see cref="IZeroAmountModifierData"/>.</param>
        /// <param name="serviceCheques"><see cref="IKitchenOrderProductItem.ServiceCheques"/>.</param>
        /// <param name="earlyProcessingAmounts"><see cref="IKitchenOrderProductItem.EarlyProcessingAmounts"/>.</param>
        /// <param name="modifiers"><see cref="IKitchenOrderProductItem.Modifiers"/>.</param>
        /// <param name="dish"><see cref="IKitchenOrderProductItem.Dish"/>.</param>
        /// <param name="itemSaleEventId"><see cref="IKitchenOrderProductItem.ItemSaleEventId"/>.</param>
        /// <param name="itemCookingEventId"><see cref="IKitchenOrderProductItem.ItemCookingEventId"/>.</param>
        /// <param name="canChangeCookedDishAmount"><see cref="IKitchenOrderProductItem.CanChangeCookedDishAmount"/></param>
        /// <param name="amount"><see cref="IKitchenOrderProductItem.Amount"/>.</param>
        /// <exception cref="ArgumentNullException">Значения <paramref name="id"/> и <paramref name="baseOrderItemId"/> равны <see cref="Guid.Empty"/>.</exception>
        /// <exception cref="ArgumentNullException">
        /// Значения <paramref name="modifiers"/> или <paramref name="dish"/> равны <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">Значение <paramref name="kitchen"/> равно <c>null</c>, но <paramref name="cookingPlaceType"/> - нет.</exception>
        /// <exception cref="ArgumentException">Значение <paramref name="cookingPlaceType"/> равно <c>null</c>, но <paramref name="kitchen"/> - нет.</exception>
        public KitchenOrderProductItem(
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
            int course, DateTime printTime, int serveGroupNumber, int orderRank,
            string guestName, DateTime? cookingCompleteTimeByCourse, bool isCookingStarted,
            IKitchenOrderProductItemComment comment, IProductSize productSize,
            IEnumerable<IZeroAmountModifierData> zeroAmountModifiersData,
            IEnumerable<int> serviceCheques, 
            IReadOnlyDictionary<ProductProcessingStatus, decimal> earlyProcessingAmounts,
            IEnumerable<IKitchenOrderModifierItem> modifiers,
            IProduct dish,
            Guid itemSaleEventId, Guid itemCookingEventId,
            bool canChangeCookedDishAmount,
            decimal amount)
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
            revision,
            course, printTime, serveGroupNumber, orderRank, guestName,
            cookingCompleteTimeByCourse, isCookingStarted, comment, productSize, zeroAmountModifiersData,
            serviceCheques, earlyProcessingAmounts)
        {
            // Checked before Any below, which would itself throw on a null source but with a less
            // specific message.
            if (modifiers == null)
            {
                throw new ArgumentNullException("modifiers");
            }


            if (dish == null)
            {
                throw new ArgumentNullException("dish");
            }


            // Null entries are rejected up front so that consumers of Modifiers can read each
            // element's IsSeparate and similar members without null checks.
            if (modifiers.Any(i => i == null))
            {
                throw new ArgumentException("Collection contains null elements", "modifiers");
            }


            // The sequence is copied into a new list, so later changes to the caller's collection
            // do not reach this immutable item, and a lazy sequence is enumerated here once more
            // after Any.
            this.modifiers = modifiers.ToList();
            this.dish = dish;
            this.itemSaleEventId = itemSaleEventId;
            this.itemCookingEventId = itemCookingEventId;
            this.canChangeCookedDishAmount = canChangeCookedDishAmount;
            this.amount = amount;
        }


        /// <see cref="IKitchenOrderItem.GetCookingTime"/>
        public override TimeSpan GetCookingTime(bool isTimePeak)
        {
            // The product has no separate/dependent distinction like a modifier, so a time is
            // always produced: the explicit CookingTime first, otherwise the helper's lookup.
            var cookingTime = CookingTime;
            if (cookingTime.HasValue) return cookingTime.Value;

            return CookingTimeHelper.GetCookingRequiredTime(isTimePeak, Dish, CookingPlaceType);
        }
    }
}

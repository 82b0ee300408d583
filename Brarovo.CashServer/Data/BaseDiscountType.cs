using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Базовый класс для описания типа скидок (который описывает любую скидку).
    /// Типизированные скидки (такие как DiscountCardType) наследуются от него.
    /// </summary>
    [ServerRootEntity]
    public abstract partial class BaseDiscountType : ServerEntity, IBaseDiscountType
    {
        private LocalizableString name;
        private LocalizableString shortName;
        private bool isActive = true;
        private IDiscountPeriod discountPeriod;
        private bool periodical;
        private bool matchPeriodForEachDish;
        private bool isManual;
        private bool isCard;
        private bool canApplyByCardNumber;
        private bool isAutomatic;
        private bool isCombinable;
        private bool applyBeforeExcludedVat;
        private OrderServiceTypes orderServiceTypes;
        private List<RestaurantSection> sections;

        /// <summary>
        /// Конструктор для сервера.
        /// </summary>
        protected BaseDiscountType()
        {
        }

        protected BaseDiscountType(Guid id, string name) : base(id)
        {
            // Only the name is set here; every other field keeps its default, so the type starts
            // active and not periodical, manual, card-only or automatic.
            this.name = LocalizableString.FromValue(name);
        }

        #region IBaseDiscountType Members

        /// <summary>
        /// Возвращает true, если данный тип скидки доступен для применения.
        /// </summary>
        public bool IsActive
        {
            get { return isActive; }
        }

        /// <summary>
        /// Возвращает true, если данный тип скидки может срабатывать только в период <see cref="DiscountPeriod"/>.
        /// </summary>
        public bool IsPeriodical
        {
            get { return periodical; }
        }

        /// <summary>
        /// Работает если <see cref="IsPeriodical"/> true.
        /// Если true, то скидка будет применяться только к блюдам, период скидки которых совпадает с периодом текущего скидочного заказа.
        /// Если false, то скидка будет применяться к любому блюду, если период данного блюда совпадает с периодом текущего скидочного заказа.
        /// </summary>
        public bool MatchPeriodForEachDish
        {
            get { return matchPeriodForEachDish; }
        }

        /// <summary>
        /// Возвращает период скидки. Если скидка не может действовать по периоду - возвращает null.
        /// </summary>
        public IDiscountPeriod DiscountPeriod
        {
            get { return discountPeriod; }
        }

        /// <summary>
        /// Название.
        /// </summary>
        public string Name
        {
            get { return name.Value; }
        }

        /// <summary>
        /// Возвращает true, если скидка автоматически начисляется согласно настройкам.
        /// </summary>
        public bool IsAutomatic
        {
            get { return isAutomatic; }
        }

        /// <summary>
        /// Возвращает true, если скидка может применяться только по карте.
        /// </summary>
        public bool IsCard
        {
            get { return isCard; }
        }

        /// <summary>
        /// Возвращает true, если можно применять скидку в задействованном кассовом месте через ввод номера карты.
        /// False, если карта обязательна.
        /// </summary>
        public bool CanApplyByCardNumber
        {
            get { return canApplyByCardNumber; }
        }

        /// <summary>
        /// Возвращает true, если скидку можно применить вручную.
        /// </summary>
        public bool IsManual
        {
            get { return isManual; }
        }

        /// <summary>
        /// Определяет, может ли данная скидка комбинироваться с автоматическими скидками.
        /// </summary>
        public bool IsCombinable
        {
            get { return isCombinable; }
        }

        /// <summary>
        /// Определяет, применяется ли данная скидка (или наценка) до/после удаления НДС.
        /// </summary>
        public bool ApplyBeforeExcludedVat
        {
            get { return applyBeforeExcludedVat; }
        }

        /// <summary>
        /// Можно ли применить данную скидку в рамках конкретной секции.
        /// </summary>
        /// <exception cref="ArgumentNullException"><c>section</c> имеет значение <b>null</b>.</exception>
        public bool CanApplyFor(IRestaurantSection section)
        {
            if (section == null)
                throw new ArgumentNullException(nameof(section));
            // A null section list means the type is not limited to any section; an empty list
            // means no section qualifies.
            return sections == null || sections.Contains(section);
        }

        /// <summary>
        /// Можно ли применить данную скидку для задаваемых типов обслуживания.
        /// </summary>
        /// <param name="serviceTypes">Тип обслуживания.</param>
        /// <returns>Если true, возможно применить указанную скидку для указанного типа обслуживания.</returns>
        public bool CanApplyFor(OrderServiceTypes serviceTypes) => orderServiceTypes.HasFlag(serviceTypes);

        /// <summary>
        /// Короткое название для использования в чеках.
        /// </summary>
        public string PrintableName => !string.IsNullOrEmpty(shortName.Value) ? shortName.Value : Name;

        public override string ToString() => Name;

        #endregion

        /// <summary>
        /// Folds a set of order service types into one flags value; null input throws
        /// ArgumentNullException.
        /// </summary>
        public static OrderServiceTypes ConvertOrderServiceTypes(HashSet<OrderServiceType> source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Aggregate without a seed throws InvalidOperationException on an empty set, so at
            // least one service type is required. Example: a set of COMMON and DELIVERY_PICKUP
            // gives Common | DeliveryPickup.
            return source.Select(ConvertOrderServiceType).Aggregate((x, y) => x | y);
        }

        public static OrderServiceTypes ConvertOrderServiceType(OrderServiceType source)
        {
            if (source == OrderServiceType.COMMON)
                return OrderServiceTypes.Common;
            if (source == OrderServiceType.DELIVERY_BY_COURIER)
                return OrderServiceTypes.DeliveryByCourier;
            if (source == OrderServiceType.DELIVERY_PICKUP)
                return OrderServiceTypes.DeliveryPickup;

            // Any service type other than the three mapped above fails the whole conversion rather
            // than being dropped.
            throw new NotSupportedException($"There is unsupportable order service type {source._Value} ({source.GetLocalName()}).");
        }

        /// <summary>
        /// Reads the fields every discount type shares from the office server's; a type with no
        /// section list is not limited to any section.
        /// </summary>
        protected void ReadDiscountTypeFields(Brarovo.Data.DiscountType source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            shortName = LocalizableString.FromLocalizableValue(source.ShortName);
            isActive = source.Activated;
            periodical = source.ApplyOnlyInPeriod;
            discountPeriod = cache.GetServerEntityForIfNotNull<Entities.CashServerEntities.Discounts.DiscountPeriod, Brarovo.Data.DiscountPeriod>(source.DiscountPeriod);
            matchPeriodForEachDish = source.MatchPeriodForEachDish;
            isManual = source.IsManual;
            isCard = source.IsCard;
            canApplyByCardNumber = source.CanApplyByCardNumber;
            isAutomatic = source.IsAutomatic;
            isCombinable = source.IsCombinable;
            applyBeforeExcludedVat = source.ApplyBeforeExcludedVat;
            orderServiceTypes = ConvertOrderServiceTypes(source.ServiceTypes);
            sections = source.Sections?.Select(s => cache.GetServerEntityFor<RestaurantSection, Brarovo.Data.RestaurantSection>(s)).ToList();
        }

        public abstract Brarovo.Data.DiscountType RmsDiscountType { get; }

        public abstract IDiscountDriver Driver { get; }

        public abstract IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData);
    }
}

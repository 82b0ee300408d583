/*
 * Describes a flyer discount type. ConvertFrom reads the shared discount fields, then the
 * precheque flag, an optional removal type resolved through the deserialization cache, and the
 * visual code. Discount items are FlyerDiscountItem instances. The Rms conversions return a new
 * domain FlyerDiscountType that carries only the id and the name.
 */
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.DiscountSystem;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using DomainEntities = Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Флаерная дисконтная карта.
    /// </summary>
    public sealed class FlyerDiscountType : BaseDiscountType, IFlyerDiscountType, IRmsAssignable<DomainEntities.FlyerDiscountType>, IRmsCompatible<DomainEntities.FlyerDiscountType>
    {
        private bool printPrecheque;
        private IRemovalType removalType;
        private string visualCode;

        #region IFlyerDiscountType Members

        public bool PrintPrecheque { get { return printPrecheque; } }

        /// <summary>
        /// Если не null, программа сама добавляет эту статью удаления после применения карты.
        /// </summary>
        public IRemovalType RemovalType { get { return removalType; } }

        /// <summary>
        /// артикул для быстрого поиска скидки
        /// </summary>
        public string VisualCode { get { return visualCode; } }

        #endregion

        /// <summary>
        /// Every flyer type shares the single FlyerDiscountDriver instance.
        /// </summary>
        public override IDiscountDriver Driver
        {
            get { return FlyerDiscountDriver.Instance; }
        }

        /// <summary>
        /// The base override passes an item count of 0. Callers that know how many dishes the
        /// discount order holds use the overload below.
        /// </summary>
        public override IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData)
        {
            return new FlyerDiscountItem(this, source, authData, 0);
        }

        /// <summary>
        /// Создать скидочную позицию.
        /// </summary>
        /// <param name="source">Источник скидки.</param>
        /// <param name="authData">AuthData.</param>
        /// <param name="itemsCount">Количество блюд в позиции скидочного заказа.</param>
        /// <returns>Созданная позиция.</returns>
        public IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData, int itemsCount)
        {
            return new FlyerDiscountItem(this, source, authData, itemsCount);
        }

        /// <summary>
        /// A new domain object is built on each read, with the third constructor argument left
        /// null.
        /// </summary>
        public override DomainEntities.DiscountType RmsDiscountType { get { return new DomainEntities.FlyerDiscountType(Id, new DomainEntities.LocalizableValue(Name), null); } }

        DomainEntities.FlyerDiscountType IRmsCompatible<DomainEntities.FlyerDiscountType>.ConvertTo()
        {
            return new DomainEntities.FlyerDiscountType(Id, new DomainEntities.LocalizableValue(Name), null);
        }

        void IRmsAssignable<DomainEntities.FlyerDiscountType>.ConvertFrom(DomainEntities.FlyerDiscountType source, IDeserializationContext cache)
        {
            ReadDiscountTypeFields(source, cache);
            printPrecheque = source.PrintPrecheque;
            // When the source has no removal type, this stays null, so no removal article is added
            // after the card is applied.
            removalType = cache.GetServerEntityForIfNotNull<RemovalType, DomainEntities.RemovalType>(source.RemovalType);
            visualCode = source.VisualCode;
        }

        public FlyerDiscountType() { }
    }
}

/*
 * A discount card stored in the DiscountCards table and convertible to and from the RMS discount
 * card. The card number may contain the wildcards '*' and '?', which make the card a card group
 * that matches many tracks. The Card setter keeps the group flag current and invalidates the
 * matching regex. CardFormat then rebuilds that regex lazily on first use, and GetMatch and
 * IsMatch use it, falling back to an exact string comparison when the card has no wildcards.
 * Equality and the hash code depend only on the card type and number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LinqToDB.Mapping;
using LinqToDB.Reflection;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts.Search;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Скидочная карта
    /// </summary>
    [ServerRootEntity]
    [Table("DiscountCards")]
    [GenerateAdoNetHelpers]
    [ObjectFactory(typeof(ServerEntityObjectFactory<DiscountCard>))]
    public sealed class DiscountCard : ServerEntity, IRmsAssignable<Brarovo.Data.DiscountCard>, IRmsCompatible<Brarovo.Data.DiscountCard>, IDiscountCard, IEquatable<DiscountCard>
    {
        /// <summary>
        /// Backing field for Card. Write through the property so the group flag and the cached
        /// regex stay in sync with the number.
        /// </summary>
        private string card;
        private LocalizableString ownerName;
        private ICardDiscountType type;
        private IClientPriceCategory priceCategory;
        // Является ли текущая карта "группой карт", т.е. содержит ли символы подстановки в номере
        [Transient]
        private bool isCardGroup;
        /// <summary>
        /// Cached wildcard regex, rebuilt lazily by CardFormat. It is null for a card without
        /// wildcards.
        /// </summary>
        [Transient]
        private Regex cardFormat;
        // Инициализирован ли формат карты для данного дискаунт кода
        [Transient]
        private bool cardMatchingTypeInitialized;

        /// <summary>
        /// Идентификатор карты
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public new Guid Id { get => base.Id; set => base.Id = value; }

        /// <summary>
        /// Revision and Deleted are redeclared with new so they can carry column mappings, while
        /// still reading and writing the base members.
        /// </summary>
        [Column(CanBeNull = false)]
        public new int Revision { get => base.Revision; set => base.Revision = value; }
        [Column(CanBeNull = false)]
        public new bool Deleted { get => base.Deleted; set => base.Deleted = value; }

        /// <summary>
        /// Номер карты
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string Card
        {
            get => card;
             set
            {
                // Nothing happens when the same number is assigned again. On a change, the group
                // flag is recomputed and the regex is marked stale, so the next CardFormat read
                // rebuilds it.
                if (card != value)
                {
                    card = value;
                    UpdateIsCardGroup();
                    cardMatchingTypeInitialized = false;
                }
            }
        }

        /// <summary>
        /// Значение имени владельца
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string OwnerNameValue
        {
            // Together with OwnerNameResourceId, this splits ownerName across two columns. Exactly
            // one of the two getters returns non-null, depending on whether the name is a resource
            // id.
            get => ownerName.IsResourceId ? null : ownerName.ValueOrResourceId;
            set
            {
                // A null value is ignored, so loading a null from this column keeps the name set
                // from OwnerNameResourceId, whichever of the two is assigned first.
                if (value == null)
                    return;

                ownerName = LocalizableString.FromValue(value);
            }
        }

        /// <summary>
        /// Идентификатор имени владельца, полученного с помощью локализации RMS
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string OwnerNameResourceId
        {
            get => ownerName.IsResourceId ? ownerName.ValueOrResourceId : null;
            set
            {
                if (value == null)
                    return;

                ownerName = LocalizableString.FromResourceId(value);
            }
        }

        /// <summary>
        /// Тип карты
        /// </summary>
        [Column(CanBeNull = true, Name = "CardDiscountTypeId", DbType = "uniqueidentifier")]
        [Column(CanBeNull = true, Name = "CardDiscountTypeId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(ICardDiscountType))]
        public ICardDiscountType Type
        {
            get => type;
            set => type = value;
        }

        /// <summary>
        /// Ценовая категория, ассоциированная с данной картой.
        /// </summary>
        [Column(CanBeNull = true, Name = "PriceCategoryId", DbType = "uniqueidentifier")]
        [Column(CanBeNull = true, Name = "PriceCategoryId", DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IClientPriceCategory))]
        public IClientPriceCategory PriceCategory
        {
            get => priceCategory;
            set => priceCategory = value;
        }

        #region Properties

        /// <summary>
        /// Имя владельца
        /// </summary>
        public string OwnerName
        {
            get => ownerName.Value;
        }

        /// <summary>
        /// Builds the regex on first read after a change to Card, or after a shallow copy.
        /// </summary>
        private Regex CardFormat
        {
            get
            {
                if (!cardMatchingTypeInitialized) UpdateCardMatchingType();
                return cardFormat;
            }
        }

        /// <summary>
        /// Является ли текущая карта "группой карт", т.е. содержит ли символы подстановки в номере.
        /// </summary>
        public bool IsCardGroup
        {
            get
            {
                return isCardGroup;
            }
        }

        #endregion

        #region Methods
        #region IDiscountCardInfo

        /// <summary>
        /// For a wildcard card, a track that matches returns a new DiscountCardGroupItem wrapping
        /// this card and that track. For a plain card, the track must equal Card exactly, with
        /// case-sensitive ordinal comparison, and the card itself is returned. A non-matching track
        /// returns null.
        /// </summary>
        public IDiscountCardInfo GetMatch(string cardTrack)
        {
            if (cardTrack == null)
                throw new ArgumentNullException(nameof(cardTrack));

            if (CardFormat != null)
            {
                if (!CardFormat.IsMatch(cardTrack)) return null;

                return new DiscountCardGroupItem(this, cardTrack);
            }

            return Card == cardTrack ? this : null;
        }

        /// <summary>
        /// Applies the same matching rules as GetMatch but returns only whether the track matched.
        /// </summary>
        public bool IsMatch(string cardTrack)
        {
            if (cardTrack == null)
                throw new ArgumentNullException(nameof(cardTrack));

            if (CardFormat != null)
            {
                return CardFormat.IsMatch(cardTrack);
            }

            return Card == cardTrack;
        }

        /// <summary>
        /// Passes the raw card number, wildcards included, to the customer search.
        /// </summary>
        public IEnumerable<ICustomerEntity> GetAllCustomersByCardNumber()
        {
            return Services.Search.SearchCustomersByCardMatch(Card);
        }

        #endregion

        /// <summary>
        /// A null name throws. The type and price category may be null and are stored as given.
        /// </summary>
        public void Update(string name, ICardDiscountType cardDiscountType, IClientPriceCategory clientPriceCategory)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            ownerName = LocalizableString.FromValue(name);
            Type = cardDiscountType;
            PriceCategory = clientPriceCategory;
        }

        /// <summary>
        /// Обновить формат карты для проверки соответствия что дискаунт код подходит или нет
        /// </summary>
        private void UpdateCardMatchingType()
        {
            // Regex.Escape turns '*' into "\*" and '?' into "\?", and those escaped forms are then
            // replaced. For example, card "12*4?" becomes ^12.*4.$, which matches "1234" + "45" =
            // "123445" but not "124". The anchors require the whole track to match.
            cardFormat =
                isCardGroup
                    ? new Regex("^" + Regex.Escape(Card).Replace(Regex.Escape("*"), ".*").Replace(Regex.Escape("?"), ".") + "$",
                                RegexOptions.Compiled)
                    : null;

            cardMatchingTypeInitialized = true;
        }

        public IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData, Guid? customerId)
        {
            // Passes the card's current type and this card into the new discount item.
            return new CardDiscountItem(type, source, authData, this, customerId);
        }

        private void UpdateIsCardGroup()
        {
            // Only '*' and '?' mark a card group. A null number is never a group.
            isCardGroup = Card != null && (Card.Contains("*") || Card.Contains("?"));
        }

        #region Overrides

        /// <summary>
        /// The group flag is transient, so it is recomputed from the deserialized number.
        /// </summary>
        public override void AfterDeserialization()
        {
            base.AfterDeserialization();
            UpdateIsCardGroup();
        }

        /// <summary>
        /// A copy does not bring over a usable regex state, so the regex is marked stale and the
        /// group flag is recomputed from the copied number.
        /// </summary>
        public override void AfterShallowCopy()
        {
            cardMatchingTypeInitialized = false;
            UpdateIsCardGroup();
        }

        public void ConvertFrom(Brarovo.Data.DiscountCard source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);

            // The type and price category become null when the source has none.
            type = cache.GetServerEntityForIfNotNull<CardDiscountType, Brarovo.Data.DiscountCardType>(source.Type);
            // Assigned through the Card property so the group flag and the regex state update.
            // source.Card must be non-null.
            Card = source.Card.Slip;
            ownerName = LocalizableString.FromLocalizableValue(source.Name);
            priceCategory = cache.GetServerEntityForIfNotNull<ClientPriceCategory, Brarovo.Data.ClientPriceCategory>(source.PriceCategory);
        }

        public Brarovo.Data.DiscountCard ConvertTo()
        {
            // The type and price category are rebuilt as new RMS objects from their Id and name,
            // and the price category also gets its code and manual flag. Null values on this card
            // stay null in the result.
            return new Brarovo.Data.DiscountCard(Id, new Brarovo.Data.LocalizableValue(OwnerName), new Brarovo.Data.Card(Card))
            {
                Type = type == null ? null : new Brarovo.Data.DiscountCardType { Id = type.Id, NameLocal = type.Name },
                PriceCategory = priceCategory == null ? null : new Brarovo.Data.ClientPriceCategory(priceCategory.Id,
                    new Brarovo.Data.LocalizableValue(priceCategory.Name), priceCategory.Code, priceCategory.AssignableManually,
                    null)
            };
        }

        public override string ToString()
        {
            return Card;
        }

        /// <summary>
        /// A null argument returns false, and the same reference returns true. Any other object
        /// falls through to the typed Equals, which returns false for non-DiscountCard objects
        /// because the cast yields null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as DiscountCard);
        }

        public bool Equals(DiscountCard other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Compares only the type and the card number and ignores Id. Two cards with different
            // Ids but the same type and number "12*" are therefore equal.
            return Equals(other.type, type) && Equals(other.card, card);
        }

        /// <summary>
        /// Combines the hash codes of the type and the number with multiply-and-xor, using 0 for a
        /// null. Wrap-around on overflow is allowed by unchecked.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses only the type and number, the same fields compared by equality.
                int result = 0;
                result = (result * 397) ^ (type != null ? type.GetHashCode() : 0);
                result = (result * 397) ^ (card != null ? card.GetHashCode() : 0);
                return result;
            }
        }
        #endregion
        #endregion
    }
}

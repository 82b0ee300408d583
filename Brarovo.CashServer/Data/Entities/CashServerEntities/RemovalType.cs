/*
 * Holds a write-off article loaded from its RMS counterpart: ConvertFrom copies the name, comment,
 * reason flag, manual-in-front flag and account, and folds three separate permission booleans into
 * one WriteoffType flags value. IsValidForReturnProducts then reads that combined value to decide
 * whether the article may be used when products are returned with or without a write-off.
 * ConvertFrom must run before the getters are useful, since nothing else in this class sets these
 * members.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Статья списания.
    /// </summary>
    [ServerRootEntity]
    public sealed class RemovalType : ServerEntity, IRmsAssignable<Brarovo.Data.RemovalType>, IRmsCompatible<Brarovo.Data.RemovalType>, IRemovalType
    {
        private LocalizableString name;

        /// <summary>
        /// Имя.
        /// </summary>
        public string Name
        {
            get { return name.Value; }
        }
        
        /// <summary>
        /// Счет.
        /// </summary>
        public IAccount Account { get; private set; }

        /// <summary>
        /// Способ списания.
        /// </summary>
        public WriteoffType WriteoffType { get; private set; }

        /// <summary>
        /// Признак необходимости указания причины списания.
        /// </summary>
        public Boolean ReasonRequired { get; private set; }

        /// <summary>
        /// Комментарий.
        /// </summary>
        public string Comment { get; private set; }

        /// <summary>
        /// Признак доступности ручного списания в переднем офисе.
        /// </summary>
        public bool IsAvailableForManualInFront { get; private set; }

        /// <summary>
        /// Only the helper's common persisted fields are filled in; none of this class's own
        /// properties are written back here.
        /// </summary>
        Brarovo.Data.RemovalType IRmsCompatible<Brarovo.Data.RemovalType>.ConvertTo()
        {
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.RemovalType>();
        }

        public void ConvertFrom(Brarovo.Data.RemovalType source, IDeserializationContext cache)
        {
            this.ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            this.ReasonRequired = source.ReasonRequired;
            this.Comment = source.Comment;
            IsAvailableForManualInFront = source.Manual;
            this.Account = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.Account);
            // The three source permissions become bits of one value: for example, cafe and user
            // allowed but waiter not gives Cafe | User.
            this.WriteoffType = GetWriteoffType(source.CanWriteoffToCafe, source.CanWriteoffToWaiter, source.CanWriteoffToUser);
        }

        private static WriteoffType GetWriteoffType(
            bool writeoffToCafe,
            bool writeoffToWaiter,
            bool writeoffToUser)
        {
            // Starts from the zero value so that each enabled permission only adds its own bit;
            // when all three are false, the zero value is returned.
            WriteoffType type = 0;
            if (writeoffToCafe)
            {
                type |= WriteoffType.Cafe;
            }

            if (writeoffToWaiter)
            {
                type |= WriteoffType.Waiter;
            }

            if (writeoffToUser)
            {
                type |= WriteoffType.User;
            }

            return type;
        }


        /// <summary>
        /// Формируем признак, можно ли использовать данный тип вычета при возврате с/без списания. 
        /// </summary>
        /// <param name="withWriteOff">null - без учета списания</param>
        public bool IsValidForReturnProducts(bool? withWriteOff = null)
        {
            // Cafe is tested as a bit, so Cafe | Waiter also counts here, while Waiter alone
            // passes none of the branches below.
            var hasStorehouseWriteOff = WriteoffType.HasFlag(WriteoffType.Cafe);
            var isNonWriteOff = WriteoffType == WriteoffType.None;
            
            // With null, either case is accepted: None passes, Cafe | User passes, User alone
            // fails. With true the Cafe bit is required, and with false the value must be exactly
            // None.
            if (!withWriteOff.HasValue)
            {
                return hasStorehouseWriteOff || isNonWriteOff;
            }

            return withWriteOff.Value ? hasStorehouseWriteOff : isNonWriteOff;
        }
    }
}

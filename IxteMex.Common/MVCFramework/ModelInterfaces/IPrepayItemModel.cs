using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Модель отдельного блюда в гриде заранее оплаченных блюд
    /// </summary>
    public interface IPrepayItemModel : IEntity, IWithId<Guid>
    {
        /// <summary>
        /// Возвращает или устанавливает сумму
        /// </summary>
        decimal                   Sum                     { get; set; }

        /// <summary>
        /// Возвращает кассовый аппарат
        /// </summary>
        ICashRegister             CashRegister            { get; }

        /// <summary>
        /// Возвращает тип платежа
        /// </summary>
        PaymentTypeAndCurrency    TypeAndCurrency         { get; }

        /// <summary>
        /// Возвращает наименование платежа
        /// </summary>
        string                    Name                    { get; }

        /// <summary>
        /// Возвращает сумму в дополнительной валюте
        /// </summary>
        decimal                   AdditionalCurrencySum   { get; }

        /// <summary>
        /// Возвращает признак того что данное блюдо было внесено во внешней
        /// системе
        /// </summary>
        Boolean                   IsExternal              { get; }

        /// <summary>
        /// Возвращает признак того что данное блюдо является внутренним и было внесено
        /// внешним процессингом
        /// </summary>
        Boolean                   IsProcessedExternally   { get; }

        /// <summary>
        /// Возвращает статус данного блюда
        /// </summary>
        PaymentItemStatus         Status                  { get; }

        /// <summary>
        /// Возвращает признак того что с данного блюда можно выдать сдачу наличными
        /// </summary>
        Boolean                   CanGiveChange           { get; }

        /// <summary>
        /// Возвращает признак того что данное блюдо было внесено предварительно (Store и Forward)
        /// </summary>
        Boolean                   IsPreliminary           { get; }
    }
}

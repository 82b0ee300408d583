namespace Brarovo.CashServer.Data.LongRunningOperations
{
    using System;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.LongRunningOperations;
    using Brarovo.Data;
    using Brarovo.Framework.Data;

    using Data = Brarovo.CashServer.Services.Data;
    
#pragma warning disable 618

    /// <summary>
    /// Долгосрочная операция.
    /// </summary>
    [FrontRootEntity(IsUpgradable = true)]
    public sealed class LongRunningOperation : FrontEntity, ILongRunningOperation
    {
        #region Свойства

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        public Guid? OrderId { get; set; }

        /// <summary>
        /// Идентификатор кассового аппарата.
        /// </summary>
        public Guid? CashRegisterId { get; set; }

        /// <summary>
        /// Идентификатор сессии.
        /// </summary>
        public Guid? SessionId { get; set; }

        /// <summary>
        /// Идентификатор агента.
        /// </summary>
        public Guid? AgentId { get; set; }

        /// <summary>
        /// Тип операции.
        /// </summary>
        public OperationType OperationType { get; set; }

        /// <summary>
        /// Статус.
        /// </summary>
        public OperationStatus Status { get; set; }

        /// <summary>
        /// Данные для проверки состояния.
        /// </summary>
        public IVerifierData DefaultVerifierData { get; set; }

        /// <summary>
        /// Пользовательские данные (сериализованные). Все новые долгосрочные операции должны быть
        /// полностью переведены на конечные автоматы, там будет собственное хранилище данных для
        /// каждого типа операций
        /// </summary>
        [Obsolete]
        [DontSerializeIfDefaultValue]
        public string CustomData { get; set; }

        /// <summary>
        /// Задача агенту/кухне. Устарело: необходимо сохранять со слабыми ссылками в
        /// FiscalDocumentRequestData
        /// </summary>
        [Obsolete]
        [DontSerializeIfDefaultValue]
        public Data.FrontAgentMessages.CashRegisterTask Task { get; set; }

        /// <summary>
        /// Ответ агента/кухни. Устарело: необходимо сохранять со слабыми ссылками в FiscalDocumentResponseData
        /// </summary>
        [Obsolete]
        [DontSerializeIfDefaultValue]
        public AgentPostResult Result { get; set; }

        #endregion Свойства
    }

#pragma warning restore 618
}

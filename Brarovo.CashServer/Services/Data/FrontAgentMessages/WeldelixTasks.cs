/*
 * Holds the data for Weldelix terminal operations. WeldelixTask stores the terminal settings on
 * top of AgentTask's success flag, id and device id, and each subclass adds the card, card number,
 * amounts, period bounds or operation codes that one request needs. Every full constructor passes
 * the settings up to WeldelixTask and assigns the rest to its own backing fields without checks,
 * while the parameterless constructors leave all fields at their defaults: null references, null
 * amounts and zero codes. Cards appear either as a WeldelixCard object or as a plain number
 * string, depending on the task, and amounts are nullable decimals, so a missing amount differs
 * from 0.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
    /// <summary>
    /// Общая информация
    /// </summary>
    public class WeldelixTask : AgentTask {
        /// <summary>
        /// Every Weldelix task carries these settings, and none of the constructors check them for
        /// null.
        /// </summary>
        private WeldelixTerminalSettings terminalSettings;

        /// <summary>
        /// Настройки терминала
        /// </summary>
        public WeldelixTerminalSettings TerminalSettings {
            get { return terminalSettings; }
            set { terminalSettings = value; }
        }

        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected WeldelixTask() {}

        /// <summary>
        /// Stores only the settings here and passes success, id and device id to AgentTask; every
        /// subclass's full constructor goes through this one.
        /// </summary>
        public WeldelixTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings) 
            : base(success, id, deviceId) {

            this.terminalSettings = terminalSettings;
        }
    }

    /// <summary>
    /// Активация БК
    /// </summary>
    public class WeldelixActivateBonusTask : WeldelixTask {
        /// <summary>
        /// Null when the task is built through the parameterless constructor.
        /// </summary>
        private WeldelixCard card;
        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        /// <summary>
        /// Nullable, so null means no amount was given, which is distinct from an explicit 0.
        /// </summary>
        private decimal? sum;
        /// <summary>
        /// Сумма к начислению
        /// </summary>
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }

        /// <summary>
        /// Leaves the card, the amount and the inherited terminal settings null until the setters
        /// assign them.
        /// </summary>
        public WeldelixActivateBonusTask() {}

        /// <summary>
        /// Assigns the card and amount as given; for example, passing null for sum keeps Sum null
        /// rather than 0.
        /// </summary>
        public WeldelixActivateBonusTask(bool success, Guid? id, Guid? deviceId,
            WeldelixTerminalSettings terminalSettings, WeldelixCard card, decimal? sum)
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
            this.sum = sum;
        }
    }

    /// <summary>
    /// Активация карты
    /// </summary>
    public class WeldelixActivateCardTask : WeldelixTask
    {
        /// <summary>
        /// Has the same shape as WeldelixActivateBonusTask, a card plus an optional amount, and the
        /// two differ only by their class.
        /// </summary>
        private WeldelixCard card;
        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card
        {
            get { return card; }
            set { card = value; }
        }

        private decimal? sum;
        /// <summary>
        /// Сумма к начислению
        /// </summary>
        public decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        public WeldelixActivateCardTask() { }

        /// <summary>
        /// Assigns the card and amount directly after the base stores the settings.
        /// </summary>
        public WeldelixActivateCardTask(bool success, Guid? id, Guid? deviceId,
            WeldelixTerminalSettings terminalSettings, WeldelixCard card, decimal? sum)
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
            this.sum = sum;
        }
    }

    /// <summary>
    /// Авторизация
    /// </summary>
    public class WeldelixAuthorizationTask : WeldelixTask {
        /// <summary>
        /// This operation uses a card number string rather than a WeldelixCard object.
        /// </summary>
        private string cardNumber;

        /// <summary>
        /// Номер карты
        /// </summary>
        public string CardNumber {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        /// <summary>
        /// Sum and SumAdd are independent nullable values, so one can be set while the other stays
        /// null; for example, sum 100 with sumAdd null carries an amount and no bonus value.
        /// </summary>
        private decimal? sum;

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }

        private decimal? sumAdd;

        /// <summary>
        /// Бонусы
        /// </summary>
        public decimal? SumAdd {
            get { return sumAdd; }
            set { sumAdd = value; }
        }

        /// <summary>
        /// Leaves the card number, both amounts and the settings null.
        /// </summary>
        public WeldelixAuthorizationTask() {}

        /// <summary>
        /// Assigns the card number and both amounts unchanged; nothing checks that the number is
        /// non-empty.
        /// </summary>
        public WeldelixAuthorizationTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string cardNumber, decimal? sum, decimal? sumAdd) 
            : base(success, id, deviceId, terminalSettings) {

            this.cardNumber = cardNumber;
            this.sum = sum;
            this.sumAdd = sumAdd;
        }
    }

    /// <summary>
    /// Получение информации о карте
    /// </summary>
    public class WeldelixCardInfoTask : WeldelixTask {
        /// <summary>
        /// The whole card object is passed to the info request, not just its number.
        /// </summary>
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        public WeldelixCardInfoTask() {}

        public WeldelixCardInfoTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card) 
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
        }
    }

    /// <summary>
    /// Отчет для ЦО
    /// </summary>
    public class WeldelixCardReportTask : WeldelixTask {
        /// <summary>
        /// Identifies the card by its number string rather than a WeldelixCard.
        /// </summary>
        private string cardNumber;

        /// <summary>
        /// Номер карты
        /// </summary>
        public string CardNumber {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        /// <summary>
        /// Period bounds are strings, not DateTime, so their format is whatever the caller writes;
        /// nothing here parses or compares the two.
        /// </summary>
        private string startTime;

        /// <summary>
        /// Начало периода
        /// </summary>
        public string StartTime {
            get { return startTime; }
            set { startTime = value; }
        }

        private string endTime;

        /// <summary>
        /// Конец периода
        /// </summary>
        public string EndTime {
            get { return endTime; }
            set { endTime = value; }
        }

        public WeldelixCardReportTask() {}

        /// <summary>
        /// Assigns the card number and both period bounds as given, so an end earlier than the
        /// start is stored as is.
        /// </summary>
        public WeldelixCardReportTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string cardNumber, string startTime, string endTime) 
            : base(success, id, deviceId, terminalSettings) {

            this.cardNumber = cardNumber;
            this.startTime = startTime;
            this.endTime = endTime;
        }
    }

    /// <summary>
    /// Закрытие смены
    /// </summary>
    public class WeldelixCloseSessionTask : WeldelixTask {
        /// <summary>
        /// Plain int, so it is 0 when the parameterless constructor is used.
        /// </summary>
        private int shiftId;

        /// <summary>
        /// Номер смены
        /// </summary>
        public int ShiftId {
            get { return shiftId; }
            set { shiftId = value; }
        }

        /// <summary>
        /// Leaves the shift number at 0 and the settings null.
        /// </summary>
        public WeldelixCloseSessionTask() {}

        public WeldelixCloseSessionTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, int shiftId)
            : base(success, id, deviceId, terminalSettings) {

            this.shiftId = shiftId;
        }
    }

    /// <summary>
    /// Подтверждение авторизации
    /// </summary>
    public class WeldelixConfirmAuthorizationTask : WeldelixTask {
        private string cardNumber;

        /// <summary>
        /// Номер карты
        /// </summary>
        public string CardNumber {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        /// <summary>
        /// Plain int rather than nullable, so a missing authorization code cannot be told apart
        /// from 0.
        /// </summary>
        private int authId;

        /// <summary>
        /// Код авторизации
        /// </summary>
        public int AuthId {
            get { return authId; }
            set { authId = value; }
        }

        /// <summary>
        /// Nullable like the amounts in WeldelixAuthorizationTask, so either amount can be absent.
        /// </summary>
        private decimal? sum;

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }

        private decimal? sumAdd;

        /// <summary>
        /// Бонусы
        /// </summary>
        public decimal? SumAdd {
            get { return sumAdd; }
            set { sumAdd = value; }
        }

        public WeldelixConfirmAuthorizationTask() {}

        /// <summary>
        /// Carries the same card number, amount and bonus fields as WeldelixAuthorizationTask, plus
        /// the authorization code.
        /// </summary>
        public WeldelixConfirmAuthorizationTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string cardNumber, int authId, decimal? sum, decimal? sumAdd) 
            : base(success, id, deviceId, terminalSettings) {

            this.cardNumber = cardNumber;
            this.authId = authId;
            this.sum = sum;
            this.sumAdd = sumAdd;
        }
    }

    /// <summary>
    /// Блокировка карты
    /// </summary>
    public class WeldelixLockCardTask : WeldelixTask {
        /// <summary>
        /// Has the same single-card shape as WeldelixUnlockCardTask and WeldelixCardInfoTask.
        /// </summary>
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        public WeldelixLockCardTask() {}

        /// <summary>
        /// Assigns the card as given after the base stores the settings.
        /// </summary>
        public WeldelixLockCardTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card) 
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
        }
    }

    /// <summary>
    /// Открытие смены
    /// </summary>
    public class WeldelixOpenSessionTask : WeldelixTask {
        /// <summary>
        /// Opening a shift adds no fields of its own; only the inherited terminal settings are
        /// carried, whereas closing a shift also needs the shift number.
        /// </summary>
        public WeldelixOpenSessionTask() {}

        /// <summary>
        /// Passes every argument straight to WeldelixTask.
        /// </summary>
        public WeldelixOpenSessionTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings) 
            : base(success, id, deviceId, terminalSettings) {}
    }

    /// <summary>
    /// Отчет об операциях
    /// </summary>
    public class WeldelixOperationsReportTask : WeldelixTask {
        /// <summary>
        /// Kept as a string, like the bounds of the card and summary reports.
        /// </summary>
        private string startTime;

        /// <summary>
        /// Начало периода
        /// </summary>
        public string StartTime {
            get { return startTime; }
            set { startTime = value; }
        }

        private string endTime;

        /// <summary>
        /// Конец периода
        /// </summary>
        public string EndTime {
            get { return endTime; }
            set { endTime = value; }
        }

        public WeldelixOperationsReportTask() {}

        /// <summary>
        /// Assigns both period bounds unchanged; either may be null.
        /// </summary>
        public WeldelixOperationsReportTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string startTime, string endTime)
            : base(success, id, deviceId, terminalSettings) {

            this.startTime = startTime;
            this.endTime = endTime;
        }
    }

    /// <summary>
    /// Внесение БК
    /// </summary>
    public class WeldelixPayInBonusTask : WeldelixTask {
        /// <summary>
        /// Has the same card-plus-amount shape as the activation tasks, and the type alone marks it
        /// as a bonus pay-in.
        /// </summary>
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        /// <summary>
        /// Nullable, so null means no amount was supplied.
        /// </summary>
        private decimal? sum;

        /// <summary>
        /// Сумма к начислению
        /// </summary>
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }

        public WeldelixPayInBonusTask() {}

        public WeldelixPayInBonusTask(bool success, Guid? id, Guid? deviceId,
            WeldelixTerminalSettings terminalSettings, WeldelixCard card, decimal? sum)
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
            this.sum = sum;
        }
    }

    /// <summary>
    /// Внесение средств
    /// </summary>
    public class WeldelixPayInTask : WeldelixTask {
        /// <summary>
        /// Has the same card-plus-amount shape as WeldelixPayInBonusTask, with its own class for
        /// plain funds.
        /// </summary>
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        private decimal? sum;

        /// <summary>
        /// Сумма к начислению
        /// </summary>
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }

        public WeldelixPayInTask() {}

        /// <summary>
        /// Assigns the card and amount as given.
        /// </summary>
        public WeldelixPayInTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card, decimal? sum)
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
            this.sum = sum;
        }
    }

    /// <summary>
    /// Выплата
    /// </summary>
    public class WeldelixPayOutTask : WeldelixTask {
        /// <summary>
        /// Null unless the full constructor or the setter assigns it.
        /// </summary>
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        private decimal? sum;

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }

        public WeldelixPayOutTask() {}

        /// <summary>
        /// Assigns the card and amount directly; a negative or null amount is stored without
        /// checks.
        /// </summary>
        public WeldelixPayOutTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card, decimal? sum)
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
            this.sum = sum;
        }
    }

    /// <summary>
    /// Замена карты
    /// </summary>
    public class WeldelixReplaceCardTask : WeldelixTask {
        /// <summary>
        /// The old card is given only by its number, while the new card is a full WeldelixCard.
        /// </summary>
        private string cardNumber;

        /// <summary>
        /// Номер старой карты
        /// </summary>
        public string CardNumber {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        /// <summary>
        /// Null when the parameterless constructor is used, even though the old card number may be
        /// set later through its setter.
        /// </summary>
        private WeldelixCard newCard;

        /// <summary>
        /// Новая карта
        /// </summary>
        public WeldelixCard NewCard {
            get { return newCard; }
            set { newCard = value; }
        }
        
        public WeldelixReplaceCardTask() {}

        /// <summary>
        /// Assigns the old number and the new card independently, so either can be null.
        /// </summary>
        public WeldelixReplaceCardTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string cardNumber, WeldelixCard newCard) 
            : base(success, id, deviceId, terminalSettings) {

            this.cardNumber = cardNumber;
            this.newCard = newCard;
        }
    }

    /// <summary>
    /// Возврат операции оплаты клиентской картой
    /// </summary>
    public class WeldelixReturnPaymentTask : WeldelixTask {
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        /// <summary>
        /// Nullable, so the amount to return can be left unset.
        /// </summary>
        private decimal? sum;

        /// <summary>
        /// Сумма к возврату
        /// </summary>
        public decimal? Sum {
            get { return sum; }
            set { sum = value; }
        }

        /// <summary>
        /// Plain int, 0 by default, that points at the operation being returned.
        /// </summary>
        private int returnedTransactionId;

        /// <summary>
        /// Код возвращаемой операции
        /// </summary>
        public int ReturnedTransactionId {
            get { return returnedTransactionId; }
            set { returnedTransactionId = value; }
        }

        public WeldelixReturnPaymentTask() {}

        /// <summary>
        /// Assigns the card, amount and returned operation code unchanged.
        /// </summary>
        public WeldelixReturnPaymentTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings,
            WeldelixCard card, decimal? sum, int returnedTransactionId)
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
            this.sum = sum;
            this.returnedTransactionId = returnedTransactionId;
        }
    }

    /// <summary>
    /// Сверочный итог
    /// </summary>
    public class WeldelixSummaryReportTask : WeldelixTask {
        /// <summary>
        /// Has the same string period bounds as WeldelixOperationsReportTask, with no card
        /// involved.
        /// </summary>
        private string startTime;

        /// <summary>
        /// Начало периода
        /// </summary>
        public string StartTime {
            get { return startTime; }
            set { startTime = value; }
        }

        private string endTime;

        /// <summary>
        /// Конец периода
        /// </summary>
        public string EndTime {
            get { return endTime; }
            set { endTime = value; }
        }

        public WeldelixSummaryReportTask() {}

        /// <summary>
        /// Assigns both bounds as given after the base stores the settings.
        /// </summary>
        public WeldelixSummaryReportTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string startTime, string endTime) 
            : base(success, id, deviceId, terminalSettings) {

            this.startTime = startTime;
            this.endTime = endTime;
        }
    }

    /// <summary>
    /// Разблокировка карты
    /// </summary>
    public class WeldelixUnlockCardTask : WeldelixTask {
        /// <summary>
        /// Null when the parameterless constructor is used.
        /// </summary>
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        public WeldelixUnlockCardTask() {}

        public WeldelixUnlockCardTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card) 
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
        }
    }

    /// <summary>
    /// Отмена операции авторизации
    /// </summary>
    public class WeldelixVoidAuthorizationTask : WeldelixTask {
        /// <summary>
        /// Pairs with AuthId in the same card-number-plus-code shape as the confirm task, but
        /// without amounts.
        /// </summary>
        private string cardNumber;

        /// <summary>
        /// Номер карты
        /// </summary>
        public string CardNumber {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        private int authId;

        /// <summary>
        /// Код авторизации
        /// </summary>
        public int AuthId {
            get { return authId; }
            set { authId = value; }
        }

        public WeldelixVoidAuthorizationTask() {}

        /// <summary>
        /// Assigns the card number and authorization code unchanged.
        /// </summary>
        public WeldelixVoidAuthorizationTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string cardNumber, int authId) 
            : base(success, id, deviceId, terminalSettings) {

            this.cardNumber = cardNumber;
            this.authId = authId;
        }
    }

    /// <summary>
    /// Отмена операции оплаты клиентской картой
    /// </summary>
    public class WeldelixVoidTransactionTask : WeldelixTask {
        /// <summary>
        /// Here the card is a WeldelixCard object, while the authorization void above uses only a
        /// number.
        /// </summary>
        private WeldelixCard card;

        /// <summary>
        /// Карта
        /// </summary>
        public WeldelixCard Card {
            get { return card; }
            set { card = value; }
        }

        /// <summary>
        /// Plain int, so it is 0 until set.
        /// </summary>
        private int voidedTransactionId;

        /// <summary>
        /// Код попытки платежа, операция оплаты которой отменяется
        /// </summary>
        public int VoidedTransactionId {
            get { return voidedTransactionId; }
            set { voidedTransactionId = value; }
        }

        public WeldelixVoidTransactionTask() {}

        /// <summary>
        /// Assigns the card and the voided code as given.
        /// </summary>
        public WeldelixVoidTransactionTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, WeldelixCard card, int voidedTransactionId) 
            : base(success, id, deviceId, terminalSettings) {

            this.card = card;
            this.voidedTransactionId = voidedTransactionId;
        }
    }

    /// <summary>
    /// Снятие средств
    /// </summary>
    public class WeldelixReturnDepositPaymentTask : WeldelixTask
    {
        /// <summary>
        /// Identifies the card by number string, unlike WeldelixReturnPaymentTask, which takes a
        /// WeldelixCard.
        /// </summary>
        private string cardNumber;

        /// <summary>
        /// Номер карты
        /// </summary>
        public string CardNumber
        {
            get { return cardNumber; }
            set { cardNumber = value; }
        }

        /// <summary>
        /// Nullable, so the amount may be absent.
        /// </summary>
        private decimal? sum;

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        /// <summary>
        /// Plain int, 0 by default.
        /// </summary>
        private int returnedTransactionId;

        /// <summary>
        /// Код попытки авторизации, которая отменяется
        /// </summary>
        public int ReturnedTransactionId
        {
            get { return returnedTransactionId; }
            set { returnedTransactionId = value; }
        }

        /// <summary>
        /// This is protected, unlike the other Weldelix parameterless constructors, so outside code
        /// can only create the task through the full constructor.
        /// </summary>
        protected WeldelixReturnDepositPaymentTask() {}

        /// <summary>
        /// Assigns the card number, amount and returned code as given, after the base stores the
        /// settings.
        /// </summary>
        public WeldelixReturnDepositPaymentTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings, string cardNumber, decimal? sum, int returnedTransactionId) 
            : base(success, id, deviceId, terminalSettings) {

            this.cardNumber = cardNumber;
            this.sum = sum;
            this.returnedTransactionId = returnedTransactionId;
        }
    }
}

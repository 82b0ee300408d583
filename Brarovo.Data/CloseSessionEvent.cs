using System;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;
using Brarovo.Framework.Data.Collections;

namespace Brarovo.Data {
    /// <summary>
    /// [RST-63761][Оболочка] Запись события закрытия кассовой сессии в журнал событий пользователя.
    /// </summary>
    [DataClass("CloseSessionEvent")]
    public class CloseSessionEvent : UserActionEvent {
        /// <summary>
        /// Номер кассовой сессии.
        /// </summary>
        private int sessionNumber;
    
        /// <summary>
        /// Фискальный номер.
        /// </summary>
        private Nullable<int> fiscalNumber;
        
        /// <summary>
        /// Номер кассового аппарата.
        /// </summary>
        private int cashRegNumber;
        
        /// <summary>
        /// Серийный номер кассового аппарата.
        /// </summary>
        private string cashRegSerial;
        
        /// <summary>
        /// Идентификационный налоговый номер юр. лица 
        /// </summary>
        private string taxpayerIdNumber;
        
        /// <summary>
        /// Код подразделения
        /// </summary>
        private string accountingReasonCode;
        
        /// <summary>
        /// Дата открытия смены. Если смена не была открыта, то этот реквизит имеет пустое значение.
        /// </summary>
        private Nullable<DateTime> openDate;
        
        /// <summary>
        /// Дата закрытия смены.
        /// </summary>
        private Nullable<DateTime> closeDate;
        
        /// <summary>
        /// Дата подтверждения закрытия смены.
        /// </summary>
        private Nullable<DateTime> acceptDate;
    
        /// <summary>
        /// Менеджер.
        /// </summary>
        private User manager;
    
        /// <summary>
        /// Responsible user, separate from Manager; both are passed in independently.
        /// </summary>
        private User responsibleUser;
        
        /// <summary>
        /// Количество наличных денег при открытии смены.
        /// </summary>
        private Nullable<decimal> sessionStartCash;
        
        /// <summary>
        /// Заказы на оплату.
        /// </summary>
        private Nullable<decimal> payOrders;
        
        /// <summary>
        /// Сумма заказов на списание.
        /// </summary>
        private Nullable<decimal> sumWriteoffOrders;
        
        /// <summary>
        /// Продажи наличными.
        /// </summary>
        private Nullable<decimal> salesCash;

        /// <summary>
        /// Кредитные продажи.
        /// </summary>
        private Nullable<decimal> salesCredit;
        
        /// <summary>
        /// Продажи по карте.
        /// </summary>
        private Nullable<decimal> salesCard;
        
        /// <summary>
        /// Внесения в кассу.
        /// </summary>
        private Nullable<decimal> payIn;
        
        /// <summary>
        /// Изъятия из кассы.
        /// </summary>
        private Nullable<decimal> payOut;
        
        /// <summary>
        /// Нетоварные поступления
        /// </summary>
        private Nullable<decimal> payIncome;
        
        /// <summary>
        /// Остаток наличности.
        /// </summary>
        private Nullable<decimal> cashRemain;
        
        /// <summary>
        /// Разница в кассе.
        /// </summary>
        private Nullable<decimal> cashDiff;
    
        /// <summary>
        /// Тип закрытия смены.
        /// </summary>
        private ClosedSessionStatus sessionStatus;
    
        /// <summary>
        /// Концепция.
        /// </summary>
        private Conception conception;
    
        /// <summary>
        /// Точка продаж.
        /// </summary>
        private PointOfSale pointOfSale;
        
        /// <summary>
        /// Used only for RPC deserialization; every field keeps its default, and sessionNumber and
        /// cashRegNumber are 0.
        /// </summary>
        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CloseSessionEvent() : base() {
        }
    
        /// <param name="id">Идентификатор.</param>
        /// <param name="department">Подразделение.</param>
        /// <param name="date">Дата события.</param>
        /// <param name="eventType">Тип события.</param>
        /// <param name="user">Пользователь.</param>
        /// <param name="terminal">Терминал.</param>
        /// <param name="session">Кассовая сессия, к которой относится событие (если есть).</param>
        /// <param name="auth">Данные аутентификации (при удачном входе пользователя в систему).</param>
        /// <param name="comment">Дополнительная информация.</param>
        /// <param name="sessionNumber">Номер смены.</param>
        /// <param name="fiscalNumber">Фискальный номер.</param>
        /// <param name="cashRegNumber">Номер кассы.</param>
        /// <param name="cashRegSerial">Серийный номер кассы.</param>
        /// <param name="openDate">Дата открытия смены.</param>
        /// <param name="closeDate">Дата закрытия смены.</param>
        /// <param name="acceptDate">Дата подтверждения закрытия смены.</param>
        /// <param name="manager">Менеджер.</param>
        /// <param name="responsibleUser">Ответственный пользователь.</param>
        /// <param name="sessionStartCash">Количество наличных денег при открытии смены.</param>
        /// <param name="payOrders">Заказы на оплату.</param>
        /// <param name="sumWriteoffOrders">Сумма заказов на списание.</param>
        /// <param name="salesCash">Продажи наличными.</param>
        /// <param name="salesCredit">Кредитные продажи.</param>
        /// <param name="salesCard">Продажи по карте.</param>
        /// <param name="payIn">Внесения в кассу.</param>
        /// <param name="payOut">Изъятия из кассы.</param>
        /// <param name="payIncome">Нетоварные поступления</param>
        /// <param name="cashRemain">Остаток наличности.</param>
        /// <param name="cashDiff">Разница в кассе.</param>
        /// <param name="sessionStatus">Тип закрытия смены.</param>
        public CloseSessionEvent(
                Guid id,
                Brarovo.Data.DepartmentEntity department,
                DateTime date,
                Brarovo.Data.UserActionEventType eventType,
                Brarovo.Data.User user,
                Brarovo.Data.Terminal terminal,
                Brarovo.Data.CafeSessionProperties session,
                Brarovo.Data.AuthData auth,
                string comment,
                int sessionNumber,
                Nullable<int> fiscalNumber,
                int cashRegNumber,
                string cashRegSerial,
                Nullable<DateTime> openDate,
                Nullable<DateTime> closeDate,
                Nullable<DateTime> acceptDate,
                Brarovo.Data.User manager,
                Brarovo.Data.User responsibleUser,
                Nullable<decimal> sessionStartCash,
                Nullable<decimal> payOrders,
                Nullable<decimal> sumWriteoffOrders,
                Nullable<decimal> salesCash,
                Nullable<decimal> salesCredit,
                Nullable<decimal> salesCard,
                Nullable<decimal> payIn,
                Nullable<decimal> payOut,
                Nullable<decimal> payIncome,
                Nullable<decimal> cashRemain,
                Nullable<decimal> cashDiff,
                ClosedSessionStatus sessionStatus
        ) : base(id, department, date, eventType, user, terminal, session, auth, comment) {
            // The constructor never sets taxpayerIdNumber, accountingReasonCode, conception or
            // pointOfSale; these are filled only through their setters.
            this.sessionNumber = sessionNumber;
            this.fiscalNumber = fiscalNumber;
            this.cashRegNumber = cashRegNumber;
            this.cashRegSerial = cashRegSerial;
            // Null when the shift was never opened, as the field comment says.
            this.openDate = openDate;
            this.closeDate = closeDate;
            this.acceptDate = acceptDate;
            this.manager = manager;
            this.responsibleUser = responsibleUser;
            // The cash figures are nullable, so any sum built from them must decide what to do
            // with null, not only with zero.
            this.sessionStartCash = sessionStartCash;
            this.payOrders = payOrders;
            this.sumWriteoffOrders = sumWriteoffOrders;
            this.salesCash = salesCash;
            this.salesCredit = salesCredit;
            this.salesCard = salesCard;
            this.payIn = payIn;
            this.payOut = payOut;
            this.payIncome = payIncome;
            this.cashRemain = cashRemain;
            // Stored exactly as passed; it is never recomputed from the other cash figures here.
            this.cashDiff = cashDiff;
            // Stored by reference; the constructor does not check it for null.
            this.sessionStatus = sessionStatus;
        }
    
        /// <summary>
        /// Minimal constructor: only the base id and event date are set.
        /// </summary>
        public CloseSessionEvent(Guid id, DateTime date) : base(id, date) {
        }
        
        /// <summary>
        /// Номер кассовой сессии.
        /// </summary>
        public int SessionNumber {
        	get { return sessionNumber; }
        	set { sessionNumber = value; }
        }
        
        /// <summary>
        /// Фискальный номер.
        /// </summary>
        public Nullable<int> FiscalNumber {
        	get { return fiscalNumber; }
        	set { fiscalNumber = value; }
        }
        
        /// <summary>
        /// Номер кассового аппарата.
        /// </summary>
        public int CashRegNumber {
        	get { return cashRegNumber; }
        	set { cashRegNumber = value; }
        }
        
        /// <summary>
        /// Серийный номер кассового аппарата.
        /// </summary>
        public string CashRegSerial {
        	get { return cashRegSerial; }
        	set { cashRegSerial = value; }
        }
        
        /// <summary>
        /// Идентификационный налоговый номер юр. лица 
        /// </summary>
        public string TaxpayerIdNumber {
            // Filled only through this setter; it is null after any constructor.
            get { return taxpayerIdNumber; }
            set { taxpayerIdNumber = value; }
        }
    
        /// <summary>
        /// Код подразделения
        /// </summary>
        public string AccountingReasonCode {
            get { return accountingReasonCode; }
            set { accountingReasonCode = value; }
        }
        
        /// <summary>
        /// Дата открытия смены. Если смена не была открыта, то этот реквизит имеет пустое значение.
        /// </summary>
        public Nullable<DateTime> OpenDate {
        	get { return openDate; }
        	set { openDate = value; }
        }
        
        /// <summary>
        /// Дата закрытия смены.
        /// </summary>
        public Nullable<DateTime> CloseDate {
        	get { return closeDate; }
        	set { closeDate = value; }
        }
        
        /// <summary>
        /// Дата подтверждения закрытия смены.
        /// </summary>
        public Nullable<DateTime> AcceptDate {
        	get { return acceptDate; }
        	set { acceptDate = value; }
        }
        
        /// <summary>
        /// Менеджер.
        /// </summary>
        public User Manager {
        	get { return manager; }
        	set { manager = value; }
        }
    
        /// <summary>
        /// No constructor or setter check here keeps it from being null.
        /// </summary>
        public User ResponsibleUser {
            get { return responsibleUser; }
            set { responsibleUser = value; }
        }
        
        /// <summary>
        /// Количество наличных денег при открытии смены.
        /// </summary>
        public Nullable<decimal> SessionStartCash {
    		get { return sessionStartCash; }
    		set { sessionStartCash = value; }
    	}
        
        /// <summary>
        /// Заказы на оплату.
        /// </summary>
        public Nullable<decimal> PayOrders {
        	get { return payOrders; }
        	set { payOrders = value; }
        }
        
        /// <summary>
        /// Сумма заказов на списание.
        /// </summary>
        public Nullable<decimal> SumWriteoffOrders {
        	get { return sumWriteoffOrders; }
        	set { sumWriteoffOrders = value; }
        }
        
        /// <summary>
        /// Продажи наличными.
        /// </summary>
        public Nullable<decimal> SalesCash {
        	get { return salesCash; }
        	set { salesCash = value; }
        }
    
        /// <summary>
        /// Кредитные продажи.
        /// </summary>
        public Nullable<decimal> SalesCredit {
            get { return salesCredit; }
            set { salesCredit = value; }
        }
        
        /// <summary>
        /// Продажи по карте.
        /// </summary>
        public Nullable<decimal> SalesCard {
        	get { return salesCard; }
        	set { salesCard = value; }
        }
        
        /// <summary>
        /// Внесения в кассу.
        /// </summary>
        public Nullable<decimal> PayIn {
        	get { return payIn; }
        	set { payIn = value; }
        }
        
        /// <summary>
        /// Изъятия из кассы.
        /// </summary>
        public Nullable<decimal> PayOut {
        	get { return payOut; }
        	set { payOut = value; }
        }
        
        /// <summary>
        /// Нетоварные поступления
        /// </summary>
        public Nullable<decimal> PayIncome {
            get { return payIncome; }
            set { payIncome = value; }
        }
        
        /// <summary>
        /// Остаток наличности.
        /// </summary>
        public Nullable<decimal> CashRemain {
        	get { return cashRemain; }
        	set { cashRemain = value; }
        }
        
        /// <summary>
        /// Разница в кассе.
        /// </summary>
        public Nullable<decimal> CashDiff {
        	// Not checked against CashRemain or SessionStartCash, so it can disagree with them.
        	get { return cashDiff; }
        	set { cashDiff = value; }
        }
    
        /// <summary>
        /// Тип закрытия смены.
        /// </summary>
        public ClosedSessionStatus SessionStatus {
            get { return sessionStatus; }
            set { sessionStatus = value; }
        }
        
        /// <summary>
        /// Концепция.
        /// </summary>
        public Conception Conception {
            get { return conception; }
            set { conception = value; }
        }
        
        /// <summary>
        /// Точка продаж.
        /// </summary>
        public PointOfSale PointOfSale {
            get { return pointOfSale; }
            set { pointOfSale = value; }
        }
    }
}

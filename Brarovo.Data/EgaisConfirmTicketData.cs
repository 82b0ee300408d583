using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Параметры подтверждения Ticket-а.
    /// </summary>
    [DataClassAttribute("EgaisConfirmTicketData")]  
    public class EgaisConfirmTicketData
    {
        #region Поля
        /// <summary>
        /// Nothing here is validated; a ticket may have no number, date or notes.
        /// </summary>
        private string ticketNumber;
        /// <summary>
        /// Nullable so that a missing ticket date is stored as null rather than DateTime.MinValue.
        /// </summary>
        private DateTime? ticketDate;
        private string notes;

        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор по умолчанию (для сериализации)
        /// </summary>
	    protected EgaisConfirmTicketData()
	    {
	    }

	    /// <summary>
        /// Конструктор инициализации объекта
        /// </summary>
        public EgaisConfirmTicketData(string ticketNumber, DateTime? ticketDate, string notes)
        {
            this.ticketNumber = ticketNumber;
            this.ticketDate = ticketDate;
            this.notes = notes;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Номер квитанции
        /// </summary>
        public string TicketNumber
        {
            get { return ticketNumber; }
            set { ticketNumber = value; }
        }
        /// <summary>
        /// Дата квитанции
        /// </summary>
        public DateTime? TicketDate
        {
            get { return ticketDate; }
            set { ticketDate = value; }
        }
        /// <summary>
        /// Общий комментарий
        /// </summary>
        public string Notes
        {
            get { return notes; }
            set { notes = value; }
        }
        #endregion
    }
}

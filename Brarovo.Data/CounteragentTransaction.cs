/*
 * Models an accounting transaction aimed at a counteragent, built on CafeSessionTransaction. It
 * adds optional links to the attendance entry that produced it and to an employee schedule item.
 * Both constructors only forward to the base. The long one supplies department, product size, sum,
 * number, document ids, session, cause event, cashier and auth data; the short one supplies just
 * id, date, type and the from/to parts. No constructor sets the two extra links, so they stay null
 * until assigned through their properties.
 */
using System;
using System.Linq;
using Brarovo.Framework.Attributes.DataContracts;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Types;

namespace Brarovo.Data
{
    /// <summary>
    /// Проводка для контрагента
    /// </summary>
    [DataClassAttribute("CounteragentTransaction")]
    public class CounteragentTransaction : CafeSessionTransaction
    {
        /// <summary>
        /// Null for transactions not created from an attendance record; set only through
        /// AttendanceEntry.
        /// </summary>
        private EmployeeAttendanceEntry attendanceEntry;
        /// <summary>
        /// Null until assigned through ScheduleItem.
        /// </summary>
        private EmployeeScheduleItem scheduleItem;
        /// <summary>
        /// DON'T USE THIS CONSTRUCTOR IN YOUR C# CODE. THIS CONSTRUCTOR IS PUBLIC JUST FOR RPC PURPOSES
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CounteragentTransaction()
        {
        }

        /// <summary>
        /// Arguments pass to CafeSessionTransaction in the same order; nothing is validated here.
        /// </summary>
        public CounteragentTransaction(
            Guid id,
            DepartmentEntity department,
            DateTime date,
            ProductSize productSize,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to,
            decimal? sum,
            String num,
            Guid? documentId,
            Guid? documentItemId,
            String comment,
            Guid? sessionId,
            Guid? causeEventId, 
            User cashier,
            AuthData auth) :
            base(id,
                department,
                date,
                productSize,
                type,
                from,
                to,
                sum,
                num,
                documentId,
                documentItemId,
                comment,
                sessionId,
                causeEventId,
                cashier,
                auth)
        {
        }

        /// <summary>
        /// Shorter form that supplies only id, date, type and the two transaction parts to the
        /// base.
        /// </summary>
        public CounteragentTransaction(
            Guid id,
            DateTime date,
            TransactionType type,
            AccountingTransactionPart from,
            AccountingTransactionPart to) : 
            base(id,
                date,
                type,
                from,
                to)
        {
        }
        
        /// <summary>
        /// Запись о посещении, создавшая транзакцию. Возможно null
        /// </summary>
        public EmployeeAttendanceEntry AttendanceEntry
        {
            get
            {
                return attendanceEntry;
            }
            set
            {
                attendanceEntry = value;
            }
        }
        
        /// <summary>
        /// Элемент графика работы сотрудника. Для корректировки графика
        /// </summary>
        public EmployeeScheduleItem ScheduleItem
        {
            get
            {
                return scheduleItem;
            }
            set
            {
                scheduleItem = value;
            }
        }
    }
}

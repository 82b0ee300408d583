/*
 * Carries the outcome of one EGAIS operation: a status, an optional execution date and operation
 * name, and a comment. The comment defaults to an empty string, and its setter refuses null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Результат операции с ЕГАИС.
    /// </summary>
    [DataClassAttribute("EgaisResultData")]
    public class EgaisResultData
    {
        private EgaisResultStatus status;
        private DateTime? date;
        private string operation;
        /// <summary>
        /// The default is the empty string, so an object from the protected constructor has a
        /// non-null comment.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string comment = "";

        protected EgaisResultData()
        {

        }

        /// <summary>
        /// Assigns comment directly, so the Comment setter's null check is not applied here.
        /// </summary>
        public EgaisResultData(EgaisResultStatus status, DateTime? date, string operation, string comment)
        {
            this.status = status;
            this.date = date;
            this.operation = operation;
            this.comment = comment;
        }

        /// <summary>
        /// Short form for results without server details; date and operation remain null.
        /// </summary>
        public EgaisResultData(EgaisResultStatus status, string comment)
        {
            this.status = status;
            this.comment = comment;
        }

        /// <summary>
        /// Статус результата.
        /// </summary>
        public EgaisResultStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        /// <summary>
        /// Дата и время выполнения операции на сервере УТМ.
        /// </summary>
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }
        /// <summary>
        /// Какая операция выполнялась над объектом.
        /// </summary>
        public string Operation
        {
            get { return operation; }
            set { operation = value; }
        }
        /// <summary>
        /// Комментарий, если получили ошибку.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            // Null throws ArgumentNullException and keeps the old comment. Pass an empty string to
            // mean no comment.
            set { comment = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
    }
}

/*
 * An immutable phone entry holding a required number, a main-number flag and an optional comment.
 * All three are set once in the constructor and exposed read-only.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Телефон.
    /// </summary>
    public sealed class Phone
    {
        private readonly string number;

        private readonly bool isMain;

        private readonly string comment;

        public string Number
        {
            get { return number; }
        }
        
        public bool IsMain
        {
            get { return isMain; }
        }

        public string Comment
        {
            get { return comment; }
        }

        /// <summary>
        /// Построитель.
        /// </summary>
        /// <param name="number">Номер телефона.</param>
        /// <param name="isMain">Является ли основным номером?</param>
        /// <param name="comment">Комментарий.</param>
        public Phone(string number, bool isMain, string comment = null)
        {
            // Only the number is checked. It is stored as given, with no format check, and the
            // comment defaults to null and may stay null.
            if (number == null)
                throw new ArgumentNullException("number");

            this.number = number;
            this.isMain = isMain;
            this.comment = comment;
        }
    }
}

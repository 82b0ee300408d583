using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Параметры подтверждения/отмены подтверждения приходной накладной в ЕГАИС.
    /// </summary>
    [DataClassAttribute("EgaisConfirmData")]  
    public class EgaisConfirmData
    {
        #region Поля
        /// <summary>
        /// Every field may be null; the constructor stores its arguments as given without any
        /// checks.
        /// </summary>
        private string identity;
        private string actNumber;
        /// <summary>
        /// Nullable because the act date may be unknown when the confirmation is built.
        /// </summary>
        private DateTime? actDate;
        private string confirmComment;

        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор по умолчанию (для сериализации)
        /// </summary>
	    protected EgaisConfirmData()
	    {
	    }

        /// <summary>
        /// Конструктор инициализации объекта
        /// </summary>
        public EgaisConfirmData(string identity, string actNumber, DateTime? actDate, string confirmComment)
        {
            // The protected parameterless constructor is for serialization; this one is for
            // building the object in code.
            this.identity = identity;
            this.actNumber = actNumber;
            this.actDate = actDate;
            this.confirmComment = confirmComment;
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Идентификатор.
        /// </summary>
        public string Identity
        {
            get { return identity; }
            set { identity = value; }
        }
        /// <summary>
        /// Номер акта подтверждения
        /// </summary>
        public string ActNumber
        {
            get { return actNumber; }
            set { actNumber = value; }
        }
        /// <summary>
        /// Дата акта подтверждения
        /// </summary>
        public DateTime? ActDate
        {
            get { return actDate; }
            set { actDate = value; }
        }
        /// <summary>
        /// Комментарий к подтверждению
        /// </summary>
        public string ConfirmComment
        {
            get { return confirmComment; }
            set { confirmComment = value; }
        }
        #endregion
    }
}

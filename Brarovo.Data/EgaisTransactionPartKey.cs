using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Уникальный ключ для EgaisOutgoingInvoice, предотвращающий проведение дубликатов документов.
    /// </summary>
    [DataClassAttribute("EgaisTransactionPartKey")]
    public class EgaisTransactionPartKey
    {
        /// <summary>
        /// РАР-идентификатор отправителя.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string sourceRarId = "";
        /// <summary>
        /// Код алкогольной продукции.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string alcCode = "";
        /// <summary>
        /// Не используется пока УТМ ЕГАИС
        /// </summary>
        private string aRegId;
        /// <summary>
        /// Регистрационный номер накладной.
        /// </summary>
        private string bRegId;

        /// <summary>
        /// Used as a dictionary key in the inventory report, but the class does not override Equals
        /// or GetHashCode, so lookups match by reference only.
        /// </summary>
        protected EgaisTransactionPartKey()
        {
		}

        /// <summary>
        /// Конструктор инициализации объекта
        /// </summary>
        public EgaisTransactionPartKey(string sourceRarId, string alcCode, string aRegId, string bRegId)
        {
            // A null sourceRarId or alcCode passed here is stored as given; only the setters
            // reject null.
            this.sourceRarId = sourceRarId;
            this.alcCode = alcCode;
            this.aRegId = aRegId;
            this.bRegId = bRegId;
        }

        /// <summary>
        /// Конструктор инициализации объекта, указывается для версии более, чем 39.
        /// </summary>
        public EgaisTransactionPartKey(string sourceRarId, string alcCode)
        {
            // The two-argument form leaves aRegId and bRegId null.
            this.sourceRarId = sourceRarId;
            this.alcCode = alcCode;
        }

        /// <summary>
        /// РАР-идентификатор отправителя.
        /// </summary>
        public string SourceRarId
        {
            get { return sourceRarId; }
            set { sourceRarId = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Код алкогольной продукции.
        /// </summary>
        public string AlcCode
        {
            get { return alcCode; }
            set { alcCode = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        /// <summary>
        /// Не используется пока УТМ ЕГАИС
        /// </summary>
        public string ARegId
        {
            get { return aRegId; }
            set { aRegId = value; }
        }
        /// <summary>
        /// Регистрационный номер накладной.
        /// </summary>
        public string BRegId
        {
            get { return bRegId; }
            set { bRegId = value; }
        }
    }
}

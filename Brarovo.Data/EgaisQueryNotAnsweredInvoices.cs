using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Запрос неподтвержденных УПД
    /// </summary>
    [DataClass("EgaisQueryNotAnsweredInvoices")]
    public class EgaisQueryNotAnsweredInvoices : EgaisAbstractInternalDocument
    {
        /// <summary>
        /// Покупатель. Указывается ИНН (для ЮЛ) или ИП
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String consignee = "";

        /// <summary>
        /// Создает запрос неподтвержденных УПД
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EgaisQueryNotAnsweredInvoices()
        {
        }

        /// <summary>
        /// Создает запрос неподтвержденных УПД
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="departmentId">id подразделения</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="consignee">Покупатель. Указывается ИНН (для ЮЛ) или ИП</param>
        public EgaisQueryNotAnsweredInvoices(Guid id, Guid? departmentId, String sourceRarId, EgaisInternalDocumentStatus status, String consignee) : base(id, departmentId, sourceRarId, status)
        {
            // Assigned without a null check. Only the Consignee setter rejects null.
            this.consignee = consignee;
        }

        /// <summary>
        /// Создает запрос неподтвержденных УПД
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="consignee">Покупатель. Указывается ИНН (для ЮЛ) или ИП</param>
        public EgaisQueryNotAnsweredInvoices(Guid id, String sourceRarId, EgaisInternalDocumentStatus status, String consignee) : base(id, sourceRarId, status)
        {
            // Same as the other overload: a null consignee is stored as given.
            this.consignee = consignee;
        }

        /// <summary>
        /// Покупатель. Указывается ИНН (для ЮЛ) или ИП
        /// </summary>
        public String Consignee
        {
            get
            {
                return consignee;
            }
            set
            {
                // Null is rejected because the field is marked NotNull. An empty string passes.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                consignee = value;
            }
        }
    }
}

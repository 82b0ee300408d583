using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Запрос повторной отправки УПД
    /// </summary>
    [DataClass("EgaisQueryResendInvoice")]
    public class EgaisQueryResendInvoice : EgaisAbstractInternalDocument
    {
        /// <summary>
        /// Регистрационный номер УПД
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String wbRegId = "";

        /// <summary>
        /// Создает запрос повторной отправки УПД
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EgaisQueryResendInvoice()
        {
        }

        /// <summary>
        /// Создает запрос повторной отправки УПД
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="departmentId">id подразделения</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="wbRegId">Регистрационный номер УПД</param>
        public EgaisQueryResendInvoice(Guid id, Guid? departmentId, String sourceRarId, EgaisInternalDocumentStatus status, String wbRegId) : base(id, departmentId, sourceRarId, status)
        {
            // Assigned without a null check. Only the WbRegId setter rejects null.
            this.wbRegId = wbRegId;
        }

        /// <summary>
        /// Создает запрос повторной отправки УПД
        /// </summary>
        /// <param name="id">id запроса</param>
        /// <param name="sourceRarId">ID RAR-файла</param>
        /// <param name="status">Статус документа</param>
        /// <param name="wbRegId">Регистрационный номер УПД</param>
        public EgaisQueryResendInvoice(Guid id, String sourceRarId, EgaisInternalDocumentStatus status, String wbRegId) : base(id, sourceRarId, status)
        {
            // Same as the other overload: no null check is done.
            this.wbRegId = wbRegId;
        }

        /// <summary>
        /// Регистрационный номер УПД
        /// </summary>
        public String WbRegId
        {
            get
            {
                return wbRegId;
            }
            set
            {
                // Null is rejected because the field is marked NotNull. An empty string passes.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                wbRegId = value;
            }
        }
    }
}

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Ответ об успешности подключения к braratroBiz
    /// </summary>
    [DataClass("LicenseConnectionResponse")]
    public class LicenseConnectionResponse
    {
        /// <summary>
        /// Result of the connection attempt. The persistence constructor leaves it null.
        /// </summary>
        private LicenseConnectionResultType type;
        /// <summary>
        /// Nullable; holds the module id only when a module was refused.
        /// </summary>
        private int? rejectedModuleId;

        /// <summary>
        ///     Конструктор по умолчанию. Использовать only for persistence!
        /// </summary>
        protected LicenseConnectionResponse()
        {
        }

        public LicenseConnectionResponse(LicenseConnectionResultType type, int? rejectedModuleId)
        {
            this.type = type;
            this.rejectedModuleId = rejectedModuleId;
        }

        /// <summary>
        ///     Статус ответа
        /// </summary>
        public LicenseConnectionResultType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        ///     Идентификатор активируемого модуля
        /// </summary>
        public int? RejectedModuleId
        {
            get { return rejectedModuleId; }
            set { rejectedModuleId = value; }
        }
    }
}

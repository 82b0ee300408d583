using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Результат подключения к braratroBiz
    /// </summary>
    [DataClass("GetConnectionResult")]
    public class GetConnectionResult
    {
        /// <summary>
        /// Nullable because a failed attempt has no connection id.
        /// </summary>
        private Guid? connectionId;
        /// <summary>
        /// Filled when isSuccess is false; nothing here enforces that.
        /// </summary>
        private string errorMessage;
        private bool isSuccess;
        /// <summary>
        /// Names the module that failed to activate; null when no single module is at fault.
        /// </summary>
        private int? moduleId;

        /// <summary>
        ///     Конструктор по умолчанию. Использовать only for persistence!
        /// </summary>
        protected GetConnectionResult()
        {
        }

        /// <summary>
        /// Values are stored without checking that they agree with one another, for example a
        /// success result with an error message.
        /// </summary>
        public GetConnectionResult(Guid? connectionId, string errorMessage, bool isSuccess, int? moduleId)
        {
            this.connectionId = connectionId;
            this.errorMessage = errorMessage;
            this.isSuccess = isSuccess;
            this.moduleId = moduleId;
        }

        /// <summary>
        ///     Идентификатор сессии
        /// </summary>
        public Guid? ConnectionId
        {
            get { return connectionId; }
            set { connectionId = value; }
        }

        /// <summary>
        ///     Описание ошибки, если не удалось подключиться
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }

        /// <summary>
        ///     Подключение установлено успешно
        /// </summary>
        public bool IsSuccess
        {
            get { return isSuccess; }
            set { isSuccess = value; }
        }

        /// <summary>
        ///     Модуль, при активации которого произошла ошибка
        /// </summary>
        public int? ModuleId
        {
            get { return moduleId; }
            set { moduleId = value; }
        }
    }
}

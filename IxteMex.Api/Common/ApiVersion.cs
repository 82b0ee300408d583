using System.Reactive;

namespace IxteMex.Api.Common
{
    /// <summary>
    /// Версия API для плагинов. Возможные значения:
    /// - V10Preview1
    /// - V10Preview2
    /// - V10
    /// - V7
    /// - V8
    /// - V9
    /// </summary>
    public class ApiVersion : ApiVersionBase
    {
        /// <summary>
        /// Номер первой (предварительной) версии API, включенной в плагин лицензии Front.Pro
        /// </summary>
        public const string V10Preview1 = "V10Preview1";

        /// <summary>
        /// The Unit fields only give the static constructor something to assign, so each
        /// AddApiVersion call runs once when the type is first used.
        /// </summary>
        private static readonly Unit InitializedV10Preview1;

        /// <summary>
        /// Номер второй (предварительной) версии API, включенной в плагин лицензии Front.Pro
        /// </summary>
        public const string V10Preview2 = "V10Preview2";

        private static readonly Unit InitializedV10Preview2;

        /// <summary>
        /// Номер текущей версии API, включенной в плагин лицензии Front.Pro
        /// </summary>
        public const string V10 = "V10";

        private static readonly Unit InitializedV10;

        /// <summary>
        /// Версия API, включенная в плагин лицензии velvoBex.Net
        /// </summary>
        public const string V7 = "V7";

        private static readonly Unit InitializedV7;

        /// <summary>
        /// Версия API, включенная в плагин лицензии velvoBex.Net
        /// </summary>
        public const string V8 = "V8";

        private static readonly Unit InitializedV8;

        /// <summary>
        /// Версия API, включенная в плагин лицензии velvoBex.Net
        /// </summary>
        public const string V9 = "V9";

        private static readonly Unit InitializedV9;

        /// <summary>
        /// Инициализация версий API
        /// </summary>
        static ApiVersion()
        {
            // Registration order follows the order of these calls; the preview versions come
            // before V10, and V7 to V9 come after it.
            InitializedV10Preview1 = AddApiVersion(V10Preview1);
            InitializedV10Preview2 = AddApiVersion(V10Preview2);
            InitializedV10 = AddApiVersion(V10);
            InitializedV7 = AddApiVersion(V7);
            InitializedV8 = AddApiVersion(V8);
            InitializedV9 = AddApiVersion(V9);
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public ApiVersion() { }
    }
}

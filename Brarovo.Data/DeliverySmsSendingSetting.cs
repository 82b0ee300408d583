using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XmlApi;
namespace Brarovo.Data {
    /// <summary>
    /// Элемент настройки уведомления
    /// </summary>

    [DataClass("DeliverySmsSendingSetting")]
    public class DeliverySmsSendingSetting {
        /// <summary>
        /// PostInit для создания
        /// </summary>

        protected DeliverySmsSendingSetting() : base() {}

        /// <summary>
        /// Создать элемент настроек нотификации о доставке
        /// </summary>
        /// <param name="sendSms"> Нужно ли отправлять </param>
        /// <param name="template"> Шаблон сообщения </param>
        public DeliverySmsSendingSetting(bool sendSms, string template) {
            // Template is not checked; null or empty text is stored as given.
            this.sendSms = sendSms;
            this.template = template;
        }

        private bool sendSms;
        /// <summary>
        /// Нужно ли отправлять
        /// </summary>

        public bool SendSms {
            get {
                return sendSms;
            }

            set {
                this.sendSms = value;
            }
        }

        private string template;
        /// <summary>
        /// Шаблон сообщения
        /// </summary>

        public string Template {
            get {
                return template;
            }

            set {
                this.template = value;
            }
        }


    }
}

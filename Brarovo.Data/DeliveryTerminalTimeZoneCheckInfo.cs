/*
 * Holds one time check from the server: a nullable long UTC value and a local string, both unset
 * until assigned through the properties.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Информация о дате с сервера.
    /// </summary>
    [DataClass("DeliveryTerminalTimeZoneCheckInfo")]
    public class DeliveryTerminalTimeZoneCheckInfo
    {
        private long? utc;
        private string local;

        public long? Utc
        {
            get { return utc; }
            set { utc = value; }
        }

        public string Local
        {
            get { return local; }
            set { local = value; }
        }

        public DeliveryTerminalTimeZoneCheckInfo() { }
    }
}

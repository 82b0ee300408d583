/*
 * Holds a snapshot of braratroBiz licensing: the current license status, the last response from
 * the licensing service, and the online licensing state. These are three independent settable
 * properties.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Состояние подключения к braratroBiz
    /// </summary>
    [DataClass("LicensingState")]
    public class LicensingState
    {
        private LicenseStatus licenseStatus;
        private OnlineLicensingResponse lastResponse;
        private OnlineLicensingState onlineState;
        /// <summary>
        /// This constructor is for the data framework, which fills the object through the setters.
        /// Until then, all three fields keep their default values.
        /// </summary>
        public LicensingState()
        {
        }

        /// <summary>
        /// The three values are stored as given, with no check that they agree with each other.
        /// </summary>
        public LicensingState(LicenseStatus licenseStatus, OnlineLicensingResponse lastResponse, OnlineLicensingState onlineState)
        {
            this.licenseStatus = licenseStatus;
            this.lastResponse = lastResponse;
            this.onlineState = onlineState;
        }
        /// <summary>
        ///     Текущий статус лицензии
        /// </summary>
        public LicenseStatus LicenseStatus
        {
            get { return licenseStatus; }
            set { licenseStatus = value; }
        }

        /// <summary>
        ///     Последний ответ сервиса лицензирования
        /// </summary>
        public OnlineLicensingResponse LastResponse
        {
            get { return lastResponse; }
            set { lastResponse = value; }
        }

        /// <summary>
        ///     Состояние лицензирования в онлайне
        /// </summary>
        public OnlineLicensingState OnlineState
        {
            get { return onlineState; }
            set { onlineState = value; }
        }
    }
}

using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Платежная карта Эдельвейса.
    /// </summary>
    [DataClass("EdelweissCard")]
    public class EdelweissCard : BaseCard
    {
        /// <summary>
        /// The only data this card adds to BaseCard; null after the serialization constructor.
        /// </summary>
        private string roomNumber;

        /// <summary>
        /// Для внутреннего использования при десериализации.
        /// </summary>
        [UsedImplicitly]
        //NOTE!!! NEVER DELETE !!!
        protected EdelweissCard()
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="roomNumber">Номер комнаты.</param>
        public EdelweissCard(String roomNumber)
        {
            // Stored as given, with no check for null, empty text or format.
            this.roomNumber = roomNumber;
        }

        /// <summary>
        /// Номер комнаты.
        /// </summary>
        public String RoomNumber
        {
            get { return roomNumber; }
            set { roomNumber = value; }
        }
    }
}

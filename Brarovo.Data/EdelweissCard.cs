/*
 * Card type based on BaseCard that adds a room number string.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("EdelweissCard")]
    public class EdelweissCard : BaseCard
    {
        #region Fields

        private string roomNumber;
        #endregion

        /// <summary>
        /// Protected, so outside code has to supply a room number, though null is still accepted.
        /// </summary>
        protected EdelweissCard()
        { }

        public EdelweissCard(string roomNumber)
        {
            this.roomNumber = roomNumber;
        }

        #region Properties
        public string RoomNumber
        {
            get { return roomNumber; }
            set { roomNumber = value; }
        }
        #endregion
    }
}

/*
 * Wraps a room number as card info and converts it to a new Brarovo.Data.EdelweissCard that
 * carries the same number.
 */
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.PaymentSystem.Edelweiss.Cards
{
	public sealed class EdelweissCard : IRmsCompatible<Brarovo.Data.EdelweissCard>,
        ICardInfo
	{
        /// <summary>
        /// Stays null when the parameterless constructor is used, and ConvertTo passes that null
        /// on.
        /// </summary>
        private readonly string roomNumber;

        public string RoomNumber
        {
            get { return roomNumber; }
        }

        public EdelweissCard()
        {
             
        }

        public EdelweissCard(string roomNumber)
        {
            this.roomNumber = roomNumber;
        }

        Brarovo.Data.EdelweissCard IRmsCompatible<Brarovo.Data.EdelweissCard>.ConvertTo()
		{
            return new Brarovo.Data.EdelweissCard(RoomNumber);
		}
	}
}

/*
 * Wraps an Edelweiss room number that cannot change after construction and converts it to the RMS
 * EdelweissCard. The parameterless constructor leaves RoomNumber null.
 */
using Brarovo.CashServer.Data;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.PaymentSystem.Edelweiss.Cards
{
    public sealed class EdelweissCard : IRmsCompatible<Brarovo.Data.EdelweissCard>, ICardInfo
    {
        readonly string roomNumber;

        public string RoomNumber
        {
            get
            {
                return roomNumber;
            }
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

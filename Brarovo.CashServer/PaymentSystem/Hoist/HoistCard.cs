/*
 * Card info that carries only a room number. It converts into the Brarovo.Data HoistCard built
 * from that room number.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.PaymentSystem.Hoist
{
    public sealed class HoistCard : IRmsCompatible<Brarovo.Data.HoistCard>, ICardInfo
    {
        public const string Type = "hoist";
        private readonly string roomNumber;

        public HoistCard(string room)
        {
            this.roomNumber = room;
        }

        /// <summary>
        /// A card built this way has an empty string as its room number, never null.
        /// </summary>
        public HoistCard() : this(string.Empty)
        {
            
        }

        public string RoomNumber
        {
            get { return this.roomNumber; }
        }

        Brarovo.Data.HoistCard IRmsCompatible<Brarovo.Data.HoistCard>.ConvertTo()
        {
            return new Brarovo.Data.HoistCard(this.RoomNumber);
        }
    }
}

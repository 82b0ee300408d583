using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Authorization request identified by a card number string rather than a WeldelixCard. The sum
    /// and the additional sum may each be null.
    /// </summary>
    [DataClass("WeldelixAuthorizationTask")]
    public class WeldelixAuthorizationTask : WeldelixTask
    {
        private string cardNumber;

        private decimal? sum;

        /// <summary>
        /// Kept separate from Sum. Both values are stored exactly as passed.
        /// </summary>
        private decimal? sumAdd;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public WeldelixAuthorizationTask() { }

        public WeldelixAuthorizationTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings,
            string cardNumber, decimal? sum, decimal? sumAdd)
            : base(success, id, deviceId, terminalSettings)
        {
            this.cardNumber = cardNumber;
            this.sum = sum;
            this.sumAdd = sumAdd;
        }

        public string CardNumber { get => cardNumber; set => cardNumber = value; }

        public decimal? Sum { get => sum; set => sum = value; }

        public decimal? SumAdd { get => sumAdd; set => sumAdd = value; }
    }
}

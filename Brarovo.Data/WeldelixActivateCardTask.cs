using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Task to activate a card for a sum. It has the same shape as WeldelixActivateBonusTask but is
    /// a distinct data class.
    /// </summary>
    [DataClass("WeldelixActivateCardTask")]
    public class WeldelixActivateCardTask : WeldelixTask
    {
        private WeldelixCard card;

        private decimal? sum;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public WeldelixActivateCardTask() { }

        /// <summary>
        /// The first four arguments go to WeldelixTask. The card and sum may be null.
        /// </summary>
        public WeldelixActivateCardTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings,
            WeldelixCard card, decimal? sum)
            : base(success, id, deviceId, terminalSettings)
        {
            this.card = card;
            this.sum = sum;
        }

        public WeldelixCard Card { get => card; set => card = value; }

        public decimal? Sum { get => sum; set => sum = value; }
    }
}

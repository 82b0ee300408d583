/*
 * Request to activate a bonus on a WeldelixCard for an optional sum, built on WeldelixTask. Both
 * properties are plain get/set pairs with no checks, so a null card or a null sum is accepted.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("WeldelixActivateBonusTask")]
    public class WeldelixActivateBonusTask : WeldelixTask
    {
        private WeldelixCard card;

        private decimal? sum;

        /// <summary>
        /// Leaves card and sum null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public WeldelixActivateBonusTask() { }

        /// <summary>
        /// success, id, deviceId and terminalSettings go to WeldelixTask. The card and sum are
        /// stored here.
        /// </summary>
        public WeldelixActivateBonusTask(bool success, Guid? id, Guid? deviceId, WeldelixTerminalSettings terminalSettings,
            WeldelixCard card, decimal? sum)
            : base(success, id, deviceId, terminalSettings)
        {
            this.card = card;
            this.sum = sum;
        }

        /// <summary>
        /// Holds the card reference as given, with no check that it has a number or a PIN.
        /// </summary>
        public WeldelixCard Card { get => card; set => card = value; }

        public decimal? Sum { get => sum; set => sum = value; }
    }
}

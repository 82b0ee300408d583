/*
 * Power device task that sets one numbered channel to the given boolean state. Channel and state
 * are plain settable values, taken from the constructor without any range check on the channel
 * number.
 */
using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public class SetChannelStateTask : PowerDeviceRegisterTask
    {
        private int channel;
        private bool state;

        public int Channel
        {
            get
            {
                return this.channel;
            }
            set
            {
                this.channel = value;
            }
        }

        public bool State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }

        /// <summary>
        /// The protected empty constructor leaves channel at 0 and state false.
        /// </summary>
        protected SetChannelStateTask()
        {
        }

        public SetChannelStateTask(bool success, Guid? id, Guid? deviceId, int channel, bool state) : base(success, id, deviceId)
        {
            this.channel = channel;
            this.state = state;
        }
    }
}

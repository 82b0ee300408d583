/*
 * Task that carries a channel number and a target boolean state, on top of the
 * PowerDeviceRegisterTask fields it forwards to its base.
 */
namespace Brarovo.Data
{
    using System;

    using Framework.Data;

    
    [DataClass("SetChannelStateTask")]
    public class SetChannelStateTask : PowerDeviceRegisterTask
    {
        /// <summary>
        /// Neither the constructor nor the setter checks the range, so any int, including a
        /// negative one, is stored as given.
        /// </summary>
        private int channel;

        private bool state;

        protected SetChannelStateTask() {}

        public SetChannelStateTask(bool success, Guid? id, Guid? deviceId, int channel, bool state)
            : base(success, id, deviceId)
        {
            this.channel = channel;
            this.state = state;
        }

        public int Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        public bool State
        {
            get { return state; }
            set { state = value; }
        }
    }
}

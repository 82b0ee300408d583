/*
 * Power device task asking for one channel, by number, to be set to a boolean state; success, id
 * and device id go to the base constructors.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("SetChannelStateTask")]
    public class SetChannelStateTask : Brarovo.Data.PowerDeviceRegisterTask
    {
        /// <summary>
        /// Leaves channel at zero and state false.
        /// </summary>
        protected SetChannelStateTask()
            :
                base()
        {
        }
        
        /// <summary>
        /// No range check is done on channel; any int is stored.
        /// </summary>
        public SetChannelStateTask(bool success, System.Nullable<System.Guid> id, System.Nullable<System.Guid> deviceId, int channel, bool state)
            :
                base(success, id, deviceId)
        {
            this.channel = channel;
            this.state = state;
            return;
        }
        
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
        
        private int channel;
        
        private bool state;
    }
}

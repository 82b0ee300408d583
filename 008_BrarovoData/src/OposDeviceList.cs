/*
 * Extends an agent result with a list of device names. The constructor only forwards the result
 * fields to AgentOkResult; the list starts empty and callers fill it in place through the getter.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass(Constants.OposDeviceListClassName)]
    public class OposDeviceList : AgentOkResult
    {
        /// <summary>
        /// Readonly and created inline, so C# code cannot replace the list; its contents are
        /// changed in place.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<string> oposDevices = new List<string>();

        #region Constructors

        protected OposDeviceList() // This constructor is required for RPC purposes and SHOULD NOT BE USED DIRECTLY! 
        {
        }

        public OposDeviceList(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings)
            : base(agentId, localTime, name, taskId, success, message, warnings)
        {
        }

        #endregion

        #region Properties

        [Field(Constants.OposDevicesFieldName)]                
        public List<string> OposDevices
        {
            get { return oposDevices; }
        }

        #endregion
    }
}

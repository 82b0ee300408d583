/*
 * Carries a device's answer to a PLU upload: the shared agent result fields go to the
 * AgentOkDeviceResult base, and this class adds the uploaded item list and an integer result code.
 */
using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("ScalePluResult")]
    public class ScalePluResult : AgentOkDeviceResult
    {
        private List<SendPluItem> pluItems;
        private int resultCode;

        protected ScalePluResult() : base()
        {
        }

        /// <summary>
        /// Sets only resultCode here; pluItems stays null until the PluItems setter assigns a list,
        /// and that list is stored as given, not copied.
        /// </summary>
        public ScalePluResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId, int resultCode) : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
        {
            this.resultCode = resultCode;
        }

        /// <summary>
        /// Загружаемые PLU
        /// </summary>
        public List<SendPluItem> PluItems
        {
            get { return pluItems; }
            set { pluItems = value; }
        }

        /// <summary>
        /// Код результата загрузки pLU
        /// </summary>
        public int ResultCode
        {
            get { return resultCode; }
            set { resultCode = value; }
        }

    }
}

/*
 * An AgentOkResult that also carries the list of PrinterInfo entries; the constructor forwards all
 * agent fields to the base.
 */
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [DataClass("PrinterList")]
    public class PrinterList : AgentOkResult
    {
        /// <summary>
        /// Created with the object and never reassigned, so Printers is not null from this class;
        /// callers fill it by adding to the returned list.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<PrinterInfo> printers = new List<PrinterInfo>();

        protected PrinterList()
        {
        }

        public PrinterList(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings)
            : base(agentId, localTime, name, taskId, success, message, warnings)
        {
        }

        public List<PrinterInfo> Printers
        {
            get { return printers; }
        }
    }
}

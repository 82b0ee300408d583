/*
 * An agent task with no members of its own; its public constructor forwards the success flag, task
 * id and device id to AgentTask.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Задание открыть денежный ящик
    /// </summary>
    [DataClass("PrinterOpenDrawerTask")]
    public class PrinterOpenDrawerTask : AgentTask
    {
        protected PrinterOpenDrawerTask()
        {
        }

        public PrinterOpenDrawerTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }
}

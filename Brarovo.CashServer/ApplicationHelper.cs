/*
 * Supplies process-level services for the cash server, with UI automation and single-instance
 * mutex handling switched off.
 */
using System;
using System.Diagnostics;
using IxteMex.Common;

namespace Brarovo.CashServer
{
    internal class ApplicationHelper : IApplicationHelper
    {
        public string FileName => Process.GetCurrentProcess().MainModule?.FileName;

        public bool UseUiAutomationPeer => false;

        public void CloseSingleInstanceMutex()
        {
            // Not used in cash server
        }

        public void Shutdown()
        {
            // Ends the whole process with exit code zero.
            Environment.Exit(0);
        }
    }
}

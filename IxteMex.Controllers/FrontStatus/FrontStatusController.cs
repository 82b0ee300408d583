/*
 * Backs a status popup and records the status report it shows. On construction it writes six
 * sections from the status service to the log: identification, network, diagnostic, agent, license
 * and memory. Later, whenever the copy event is raised, it puts the same six sections on the
 * clipboard. Each section is fetched anew for every use, so the log and a later copy can differ.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;

namespace IxteMex.Controllers.FrontStatus
{
    internal sealed class FrontStatusController : PopupController
    {
        private readonly IFrontStatus frontStatus;

        public FrontStatusController(IFrontStatus frontStatus, IPopup control) : base(control)
        {
            this.frontStatus = frontStatus;
            Events.FrontStatusCopyToClipboard += OnFrontStatusCopyToClipboard;
            WriteLog();
        }

        private void OnFrontStatusCopyToClipboard(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sections are joined with no separator added here, so any line breaks between
                // them must come from the strings the status service returns.
                Clipboard.SetText(frontStatus.GetIdentificationInfo() +
                                  frontStatus.GetNetworkInfo() +
                                  frontStatus.GetDiagnosticInfo() +
                                  frontStatus.GetAgentInfo() +
                                  frontStatus.GetLicenseInfo() +
                                  frontStatus.GetMemoryInfo()
                                  );
            }
            catch(COMException exception)
            {
                // Clipboard access can raise COMException when the clipboard can't be opened, for
                // example while another process holds it. The failure is only logged, and nothing
                // is copied.
                Log.Error("Can't copy front status to clipboard", exception);
            }
        }

        private void WriteLog()
        {
            Log.InfoFormat("Identification info: {0}{1}", Environment.NewLine, frontStatus.GetIdentificationInfo());
            Log.InfoFormat("Network info: {0}{1}", Environment.NewLine, frontStatus.GetNetworkInfo());
            Log.InfoFormat("Diagnostic info: {0}{1}", Environment.NewLine, frontStatus.GetDiagnosticInfo());
            Log.InfoFormat("Agent info: {0}{1}", Environment.NewLine, frontStatus.GetAgentInfo());
            Log.InfoFormat("License info: {0}{1}", Environment.NewLine, frontStatus.GetLicenseInfo());
            Log.InfoFormat("Memory info: {0}{1}", Environment.NewLine, frontStatus.GetMemoryInfo());
        }
    }
}

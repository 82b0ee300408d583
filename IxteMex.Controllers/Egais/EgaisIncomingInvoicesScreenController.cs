/*
 * Builds the list of incoming EGAIS invoices. It requests documents for the department's distinct
 * FsRarId connections, pairs each incoming invoice with its mark confirmation and passes the
 * resulting info models to the list model. LoadData is public and also runs on the list-refresh
 * event. The edit event navigates to the edit screen of the chosen invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Egais
{
    internal sealed class EgaisIncomingInvoicesScreenController : Controller, IEgaisIncomingInvoicesScreenController
    {
        private readonly IEgaisIncomingInvoicesListModel model;

        public EgaisIncomingInvoicesScreenController(IEgaisIncomingInvoicesListModel model)
        {
            if (model == null)
                throw new ArgumentNullException("model");

            this.model = model;

            Events.EgaisIncomingInvoiceEdit += this.Events_EgaisIncomingInvoiceEdit;
            Events.EgaisInvoicesListRefresh += Events_EgaisInvoicesListRefresh;
        }

        private void Events_EgaisInvoicesListRefresh(object sender, RoutedEventArgs args) => LoadData();

        public void LoadData()
        {
            // ReSharper disable once PossibleNullReferenceException
            var egaisSettings = Services.Config.RestarauntDepartment.EgaisSettings;
            // When the settings are null or empty, an empty connection array is sent. Duplicate
            // FsRarId values are removed.
            var connections = egaisSettings != null && egaisSettings.Settings.Any()
                ? egaisSettings.Settings.Select(s => s.FsRarId).Distinct().ToArray()
                : new string[0];

            IList<EgaisAbstractDocument> egaisInvoices;
            try
            {
                // On any service exception the error is shown and the list is reset to empty, so
                // rows from an earlier load do not remain.
                egaisInvoices = ViewManager.ExecuteWithProgressBar(() => Services.EgaisFrontDocuments.GetEgaisDocuments(connections),
                    EgaisLocalResources.DataExchangeWithServer);
            }
            catch (BrarovoServiceConnectionException)
            {
                MessageBox.ShowError(EgaisLocalResources.ServerIsUnavailableErrorMessage);
                model.SetData(new IEgaisIncomingInvoiceInfoModel[0]);
                return;
            }
            catch (BrarovoServiceInternalException)
            {
                MessageBox.ShowError(EgaisLocalResources.ServerIsUnavailableErrorMessage);
                model.SetData(new IEgaisIncomingInvoiceInfoModel[0]);
                return;
            }
            catch (BrarovoServiceException ex)
            {
                MessageBox.ShowError(ex.AdditionalMesssage);
                model.SetData(new IEgaisIncomingInvoiceInfoModel[0]);
                return;
            }

            // The server returns mixed document types. Only incoming invoices become rows, and
            // mark confirmations are attached to them.
            var incomingInvoices = egaisInvoices.OfType<EgaisIncomingInvoice>().ToList();
            var markConfirms = egaisInvoices.OfType<EgaisMarkConfirm>().ToList();

            // Each invoice is paired by EgaisInvoiceId == Id. No match passes null, and more than
            // one match makes SingleOrDefault throw.
            var incomingInvoicesInfoModels = incomingInvoices.Select(dto =>
                ModelFactory.GetEgaisIncomingInvoiceInfo(dto, markConfirms.SingleOrDefault(emc => emc.EgaisInvoiceId == dto.Id))).ToList();

            model.SetData(incomingInvoicesInfoModels);
        }

        private void Events_EgaisIncomingInvoiceEdit(object sender, ModelEventArgs<IEgaisIncomingInvoiceInfoModel> e)
        {
            var incomingInvoice = e.Model;
            // The selected info model is handed directly to the edit screen.
            ViewManager.NavigateToEgaisIncomingInvoiceEdit(incomingInvoice);
        }
    }
}

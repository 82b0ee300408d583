/*
 * Drives the screen for editing an incoming EGAIS invoice by handling three UI events against the
 * injected invoice model. Confirming the invoice and editing a beer item's actual amount both go
 * through UpdateMarkConfirm. That method takes the mark-confirm builder from the model, lets a
 * delegate change it, and sends it to the server. It writes the builder back into the model only
 * when the server accepts it. Other item edits hand the builder to a separate item edit screen,
 * and server failures and validation errors end as message boxes.
 */
using System;
using System.Linq;
using System.Windows;

using Brarovo.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Egais;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Egais
{
    /// <summary>
    /// Реализует логику экрана редактирования накладной входящей ЕГАИС.
    /// </summary>
    internal sealed class EgaisIncomingInvoiceEditController : Controller
    {
        /// <summary>
        /// Source of the invoice's status info and Id, supplier of the mark-confirm builder, and
        /// receiver of that builder once the server has accepted it.
        /// </summary>
        private readonly IEgaisIncomingInvoiceEditModel model;

        public EgaisIncomingInvoiceEditController(IEgaisIncomingInvoiceEditModel model)
        {
            // Checked before the event subscriptions below, so a null model throws without leaving
            // any handler attached.
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            this.model = model;
            Events.EgaisIncomingInvoiceProblem += Events_EgaisIncomingInvoiceProblem;
            Events.EgaisIncomingInvoiceConfirm += Events_EgaisIncomingInvoiceConfirm;
            Events.EgaisIncomingInvoiceItemEdit += Events_EgaisIncomingInvoiceItemEdit;
        }

        #region Event handlers

        private void Events_EgaisIncomingInvoiceProblem(object sender, RoutedEventArgs e)
        {
            // With no problem recorded there is nothing to show in the status screen, so only an
            // informational message appears.
            if (!model.EgaisInvoiceStatusInfo.HasProblem)
            {
                MessageBox.ShowInfo(EgaisLocalResources.EgaisInvoiceStatusInfoEmptyDescription);
                return;
            }

            ViewManager.ShowEgaisInvoiceStatusInfo(model.EgaisInvoiceStatusInfo);
        }

        private void Events_EgaisIncomingInvoiceConfirm(object sender, RoutedEventArgs e)
        {
            // Confirmation marks the document COMPLETED and clears the locking terminal in one
            // server call; if that save fails or is rejected, the user stays on this screen.
            var isSuccessful = UpdateMarkConfirm(markConfirmBuilder =>
            {
                markConfirmBuilder.MarkStatus = EgaisMarkConfirmStatus.COMPLETED;
                markConfirmBuilder.LockedByTerminal = null; // Не храним терминал после подтверждения.
                Log.DebugFormat("Release lock on incoming invoice {0}.", model.Id);
            });
            if (!isSuccessful)
            {
                return;
            }
            
            // Navigation to the invoice list happens only after a successful save, and going back
            // is disabled afterwards.
            ViewManager.NavigateToEgaisIncomingInvoices();
            ViewManager.DisableGoBack();
        }

        private void Events_EgaisIncomingInvoiceItemEdit(object sender, ModelEventArgs<IEgaisIncomingInvoiceItemInfoModel> e)
        {
            var item = e.Model;
            // Only beer items with no marks grouped by box are edited in place through an amount
            // popup; every other item, including beer with box marks, opens the item edit screen
            // with the model's builder.
            if (item.IsBeer && !item.SourceItem.MarksByBox.Any())
            {
                EditBeerActualAmount(item);
            }
            else
            {
                ViewManager.NavigateToEgaisIncomingInvoiceItemEdit(item, model.GetMarkConfirmBuilder());
            }
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Получает у пользователя новое значение фактического количества для накладной разлива.
        /// Обновляет данные подтверждения, если пользователь ввел корректные значения,
        /// и накладная негативированна врменно или навсегда.
        /// </summary>
        /// <param name="item">Информация об элементе накладной.</param>
        private void EditBeerActualAmount(IEgaisIncomingInvoiceItemInfoModel item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (!item.IsBeer)
            {
                throw new ArgumentException("Item is not a beer.", "item");
            }

            // The integer hint is passed only when the item has a capacity; otherwise the popup
            // gets null.
            var hint = item.Capacity.HasValue ? EgaisLocalResources.PackedItemAmountShouldBeIntegerHint : null;
            var newActualAmount = ViewManager.ShowSimpleAmountEditPopup(
                EgaisLocalResources.EditBeerActualAmountHeaderText,
                item.EgaisProductFullName,
                /*uomSymbol*/ null,
                item.ActualAmount,
                0M,
                item.Amount,
                /*decimalInputEnabled*/ false,
                hint);
            // A null result means the popup produced no value, and the confirmation is left
            // untouched.
            if (!newActualAmount.HasValue)
            {
                return;
            }

            // Single requires exactly one confirm item whose Num equals the edited item's Num, and
            // throws on zero or several matches. Save errors are already shown inside
            // UpdateMarkConfirm, so its result is not checked here.
            UpdateMarkConfirm(markConfirmBuilder =>
                markConfirmBuilder.Items.Cast<EgaisMarkConfirmItem>().Single(i => i.Num == item.Num).ActualAmount = newActualAmount);
        }

        /// <summary>
        /// Обновлят данные подтверждения, если пользователь ввел корректные значения,
        /// и накладная негативированна врменно или навсегда.
        /// </summary>
        /// <param name="updateAction">Делегат, обновляющий объект <c>EgaisMarkConfirm</c>.</param>
        /// <returns><c>true</c> в случае успешного обновления; в противном случае - <c>false</c>.</returns>
        private bool UpdateMarkConfirm(Action<EgaisMarkConfirm> updateAction)
        {
            if (updateAction == null)
            {
                throw new ArgumentNullException("updateAction");
            }

            // The builder is taken from the model and changed by updateAction before anything is
            // sent to the server.
            var markConfirmBuilder = model.GetMarkConfirmBuilder();
            updateAction(markConfirmBuilder);
            DocumentValidationResult validationResult;
            try
            {
                // The save runs under a progress bar, and its returned validation result decides
                // whether the model is updated.
                validationResult = ViewManager.ExecuteWithProgressBar(() => Services.EgaisFrontDocuments.SaveOrUpdateMarkConfirm(markConfirmBuilder),
                    EgaisLocalResources.DataExchangeWithServer);
            }
            catch (BrarovoServiceConnectionException)
            {
                // Connection and internal server errors both show the same generic
                // server-unavailable message instead of exception details.
                MessageBox.ShowError(EgaisLocalResources.ServerIsUnavailableErrorMessage);
                return false;
            }
            catch (BrarovoServiceInternalException)
            {
                MessageBox.ShowError(EgaisLocalResources.ServerIsUnavailableErrorMessage);
                return false;
            }
            catch (BrarovoServiceException exception)
            {
                // Any other service exception caught here shows its additional message text.
                MessageBox.ShowError(exception.AdditionalMesssage);
                return false;
            }

            // A rejected document shows the server's error text and returns false without writing
            // the builder back to the model.
            if (!validationResult.Valid)
            {
                MessageBox.ShowError(validationResult.ErrorMessage);
                return false;
            }

            // Only a builder the server has accepted reaches the model.
            model.UpdateMarkConfirm(markConfirmBuilder);
            return true;
        }

        #endregion
    }
}

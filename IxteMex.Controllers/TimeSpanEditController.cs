/*
 * Controls the dialog for entering a time span. OK runs the model's validation and closes with an
 * Ok result on success, or shows the validation message and title and keeps the dialog open. The
 * by-default button closes at once with a ByDefault result and skips validation.
 */
namespace IxteMex.Controllers
{
    using System.Windows;

    using Common;
    using Common.Ui;
	using Controllers.Core;
    using Controllers.Core.Interfaces;
    using Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

	using SrvServices = Brarovo.CashServer.Services.Data;
	using ModelInterfaces = IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using Events = IxteMex.Common.Ui.MvcFramework.Events;

    /// <summary>
    /// Контроллер диалогового окна, управляющего вводом промежутка времени с точностью до 1 минуты.
    /// </summary>
    internal sealed class TimeSpanEditController : PopupController
    {
        private readonly ModelInterfaces.TimeManagement.ITimeSpanEditModel timeSpanModel;

        #region Constructors

        public TimeSpanEditController(ModelInterfaces.TimeManagement.ITimeSpanEditModel timeSpanModel, IPopup popup)
            : base(popup)
        {
            this.timeSpanModel = timeSpanModel;

            Events.TimeSpanDialogOk        += this.Events_TimeSpanDialogOk;
            Events.TimeSpanDialogByDefault += this.Events_TimeSpanDialogByDefault;
        }

        #endregion

        #region Event Handlers

        private void Events_TimeSpanDialogOk(object sender, RoutedEventArgs e)
        {
            // The model alone decides validity; the result carries the message and title shown on
            // failure.
            var result = this.timeSpanModel.Validate();
            if (result.Success)
            {
                this.ClosePopup((IxteMex.Common.MessageBox.DialogResult?)IxteMex.Common.MessageBox.DialogResult.Ok);
            }
            else
            {
                MessageBox.ShowOk(result.Message, result.Title);
            }
        }
        
        private void Events_TimeSpanDialogByDefault(object sender, RoutedEventArgs e)
        {
            // No validation happens here; the caller tells this exit from OK by the ByDefault
            // dialog result.
            this.ClosePopup((IxteMex.Common.MessageBox.DialogResult?)IxteMex.Common.MessageBox.DialogResult.ByDefault);
        }

        #endregion
    }
}

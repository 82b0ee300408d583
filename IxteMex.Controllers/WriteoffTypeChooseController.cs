/*
 * Drives a popup where a write-off type is picked and then confirmed. Changing the type stores it
 * in the model. When the type is WriteoffType.User, the user search runs at once with the stored
 * condition and title, and cancelling that search clears the type again. Confirming sets the
 * model's Result to true and closes the popup. Every type change ends by calling
 * UpdateSelectedWriteoffType on the model.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер выбора типа списания.
    /// </summary>
    internal sealed class WriteoffTypeChooseController : PopupController
    {
        private readonly IWriteoffTypeChooseModel writeoffTypeChooseModel;
        /// <summary>
        /// The title and condition are only used when a User write-off type is chosen, and both are
        /// passed on to SearchUser.
        /// </summary>
        private readonly string title;
        /// <summary>
        /// This predicate decides which users the search offers.
        /// </summary>
        private readonly Func<IUser, bool> condition;

        public WriteoffTypeChooseController(IWriteoffTypeChooseModel writeoffTypeChooseModel, string title, Func<IUser, bool> condition, IPopup popup)
            : base(popup)
        {
            if (writeoffTypeChooseModel == null)
            {
                throw new ArgumentNullException(nameof(writeoffTypeChooseModel));
            }

            if (title == null)
            {
                throw new ArgumentNullException(nameof(title));
            }

            if (condition == null)
            {
                throw new ArgumentNullException(nameof(condition));
            }

            this.writeoffTypeChooseModel = writeoffTypeChooseModel;
            this.title = title;
            this.condition = condition;

            // Changing and selecting are separate events: a change only updates the model, while
            // selecting confirms the choice and closes the popup.
            Events.WriteoffTypeChanged += Events_WriteoffTypeChanged;
            Events.WriteoffTypeSelected += Events_WriteoffTypeSelected;
        }

        private void Events_WriteoffTypeSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            // Result is set to true only for a confirmed choice; nothing in this controller sets
            // it on any other path.
            writeoffTypeChooseModel.Result = true;
            ClosePopup();
        }

        private void Events_WriteoffTypeChanged(object sender, ModelEventArgs<WriteoffTypeInfo> modelEventArgs)
        {
            // The type is stored first so the user check below reads the new value; a null type is
            // stored too, and it skips the user search.
            writeoffTypeChooseModel.SelectedWriteoffType = modelEventArgs.Model;
            // A write-off charged to a user is incomplete without one, so picking that type
            // immediately asks for the user, filtered by condition.
            if (writeoffTypeChooseModel.SelectedWriteoffType != null
                && writeoffTypeChooseModel.SelectedWriteoffType.WriteoffType == WriteoffType.User)
            {
                // Asks for the user through the operation returned by
                // Controllers.GetUserOperation, passing the condition and title, with null as the
                // third argument.
                var searchUserResult = Controllers.GetUserOperation().SearchUser(condition, title, null);
                if (searchUserResult == null)
                {
                    // A null search result means no user was picked, so the type selection is
                    // undone rather than leaving a User write-off without a user.
                    writeoffTypeChooseModel.SelectedWriteoffType = null;
                }
                else
                {
                    // Only the user is taken from the search result, and it is kept alongside the
                    // selected type.
                    writeoffTypeChooseModel.SelectedUser = searchUserResult.User;
                }
            }

            // обновляю состояние
            writeoffTypeChooseModel.UpdateSelectedWriteoffType();
        }
    }
}

using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// Модель, описывающая узел дерева действий по лояльности, содержащий прузнаковую фразу.
    /// </summary>
    internal sealed class LoyaltyPromptModel : LoyaltyActionTreeNodeModel , ILoyaltyPromptModel
    {
        /// <summary>
        /// Клас, описывающий узел дерева действий по лояльности, содержащий прузнаковую фразу.
        /// </summary>
        /// <param name="upsale">Аппсейл, содержащий прузнаковую фразу.</param>
        /// <param name="parent">Родительская группа, в которой находится узел.</param>
        public LoyaltyPromptModel(Upsale upsale, ILoyaltyActionGroupModel parent) : base(parent)
        {
            // Only upsale is checked; a null parent is passed on to the base and accepted.
            if (upsale == null)
            {
                throw new ArgumentNullException(nameof (upsale));
            }

            // The Id comes from the upsale's source action, so a prompt and a group built from the
            // same upsale end up with the same Id.
            Id = upsale.SourceActionId;
            Text = upsale.SuggestionText;
        }

        #region Public properties
        public string Text { get; }
        #endregion
    }
}

using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// Модель, описывающая группу аппсейл, представляющая собой набор слов.
    /// </summary>
    internal sealed class UpsaleGroupModel : LoyaltyActionGroupModel, IUpsaleGroupModel
    {
        /// <summary>
        /// Класс, описывающий группу аппсейл, представляющая собой набор слов.
        /// </summary>
        /// <param name="upsale">Аппсейл.</param>
        /// <param name="parent">Родительская группа.</param>
        public UpsaleGroupModel(Upsale upsale, ILoyaltyActionGroupModel parent) : base(upsale.SourceActionId, parent)
        {
            // upsale is dereferenced in the base call without a null check, so a null upsale
            // throws NullReferenceException rather than ArgumentNullException. The same suggestion
            // text is used both as the group name and as its middle text.
            Name = upsale.SuggestionText;
            MiddleText = upsale.SuggestionText;
        }
    }
}

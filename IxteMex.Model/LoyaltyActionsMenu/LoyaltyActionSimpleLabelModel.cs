using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// A caption node of a loyalty group that names the kind of actions under it; a group holds
    /// at most one label a kind.
    /// </summary>
    internal sealed class LoyaltyActionSimpleLabelModel : LoyaltyActionTreeNodeModel, ILoyaltyActionSimpleLabelModel
    {
        public LoyaltyActionSimpleLabelModel(ILoyaltyActionGroupModel parent, string text, LoyaltyActionType type) : base(parent)
        {
            if (parent == null)
                throw new ArgumentNullException(nameof(parent));
            if (text == null)
                throw new ArgumentNullException(nameof(text));

            Text = text;
            Name = text;
            Type = type;
        }

        public string Text { get; }

        public LoyaltyActionType Type { get; }
    }
}

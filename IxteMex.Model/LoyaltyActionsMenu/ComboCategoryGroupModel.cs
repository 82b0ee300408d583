/*
 * Group node in the loyalty action tree for one combo category. Its id is the category's Id, and
 * it shows the category's name.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    internal sealed class ComboCategoryGroupModel : LoyaltyActionGroupModel, IComboCategoryGroupModel
    {
        public ComboCategoryGroupModel(ComboCategory comboCategory, ILoyaltyActionGroupModel parent) : base(comboCategory.Id, parent)
        {
            if (comboCategory == null)
                throw new ArgumentNullException(nameof(comboCategory));

            if (parent == null)
                throw new ArgumentNullException(nameof(parent));

            // Category and Name both hold the category name as read at construction.
            Category = comboCategory.Name;
            Name = Category;
        }

        public string Category { get; }
    }
}

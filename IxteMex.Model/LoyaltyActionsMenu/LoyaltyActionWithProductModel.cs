using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.LoyaltyActionsMenu
{
    /// <summary>
    /// Модель, описывающая узел дерева действий по лояльности, содержащий продукт.
    /// </summary>
    internal class LoyaltyActionWithProductModel : LoyaltyActionTreeNodeModel, ILoyaltyActionWithProductModel
    {
        #region Constructors

        /// <summary>
        /// Класс, описывающий узел дерева действий по лояльности, содержащий продукт.
        /// </summary>
        /// <param name="product">Продукт.</param>
        /// <param name="parent">Родительская группа узла.</param>
        /// <param name="actionName">Имя действий по лояльности.</param>
        /// <param name="groupId">Идентификатор группы.</param>
        /// <param name="type">Тип действий по лояльности.</param>
        /// <param name="availableSizes">Коллекция доступных размеров, для модификатора.</param>
        public LoyaltyActionWithProductModel(IProductModel product, ILoyaltyActionGroupModel parent, string actionName, Guid groupId, LoyaltyActionType type, IReadOnlyCollection<IProductSize> availableSizes)
            : this(product, parent, actionName, groupId, type)
        {
            // The shorter constructor runs first, so the null checks and the other fields are
            // already set when the sizes are assigned.
            AvailableSizes = availableSizes;
        }

        /// <summary>
        /// Класс, описывающий узел дерева действий по лояльности, содержащий продукт.
        /// </summary>
        /// <param name="product">Продукт.</param>
        /// <param name="parent">Родительская группа узла.</param>
        /// <param name="actionName">Имя действий по лояльности.</param>
        /// <param name="groupId">Идентификатор группы.</param>
        /// <param name="type">Тип действий по лояльности.</param>
        public LoyaltyActionWithProductModel(IProductModel product, ILoyaltyActionGroupModel parent, string actionName, Guid groupId, LoyaltyActionType type) : base(parent)
        {
            // Product must not be null: its Id and Name are read straight away to fill the node.
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // The node Id is the product Id, so two nodes for the same product in different
            // actions share an Id; GroupId and ActionName tell them apart.
            Id = product.Id;
            Product = product;
            Type = type;
            ActionName = actionName;
            GroupId = groupId;
            Name = product.Name;
            // Every new node starts unread; only MarkAsRead clears the flag, and nothing here sets
            // it back.
            NotRead = true;
            
        }

        #endregion

        #region Public properties

        public IProductModel Product { get; }

        public bool NotRead { get; private set; }

        public LoyaltyActionType Type { get; }

        public string ActionName { get; }

        public Guid GroupId { get; }

        /// <summary>
        /// Null when the five-argument constructor is used; callers must handle a missing size
        /// list.
        /// </summary>
        public IReadOnlyCollection<IProductSize> AvailableSizes { get; }

        #endregion

        #region Public methods

        public void MarkAsRead()
        {
            NotRead = false;
        }

        #endregion
    }
}

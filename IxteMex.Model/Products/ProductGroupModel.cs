using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.Products
{
    /// <summary>
    /// A product group of the menu tree (or its root, which has no server group): its children
    /// ordered by position.
    /// </summary>
    internal sealed class ProductGroupModel : ProductTreeNodeModel, IProductGroupModel
    {
        private readonly ObservableCollectionEx<IProductTreeNodeModel> children = new ObservableCollectionEx<IProductTreeNodeModel>();
        private IProductGroup baseGroup;

        /// <summary>The root of the tree.</summary>
        public ProductGroupModel()
            : base(Guid.Empty)
        {
        }

        public ProductGroupModel(IProductGroup productGroup)
            : base(productGroup.Id)
        {
            baseGroup = productGroup;
        }

        public IReadOnlyObservableCollection<IProductTreeNodeModel> Children => children.ReadOnlyView;

        /// <summary>
        /// The parent group, its parent and so on up to the root (the last one).
        /// </summary>
        public IEnumerable<IProductGroupModel> Ancestors
        {
            get
            {
                for (var ancestor = Parent; ancestor != null; ancestor = ancestor.Parent)
                    yield return ancestor;
            }
        }

        /// <summary>The root is visible everywhere.</summary>
        public bool IsVisibleInCurrentDepartment => baseGroup == null || baseGroup.IsVisibleForCurrentDepartment();

        /// <summary>
        /// Batches the changes of the children until disposed (one reset for the whole batch).
        /// </summary>
        internal IDisposable BeginChildrenUpdate() => children.InTransaction();

        internal void AddChild(AllProductsModel allProducts, ProductTreeNodeModel child)
        {
            allProducts.BeforeChildrenChange(this);
            var index = 0;
            while (index < children.Count && children[index].Position <= child.Position)
                index++;
            children.Insert(index, child);
        }

        internal void RemoveChild(AllProductsModel allProducts, ProductTreeNodeModel child)
        {
            allProducts.BeforeChildrenChange(this);
            children.Remove(child);
        }

        protected override void UpdateEntity(IProductTreeEntity entity)
        {
            baseGroup = (IProductGroup)entity;
            OnPropertyChanged(nameof(IsVisibleInCurrentDepartment));
        }
    }
}

/*
 * Represents a combo group in which the user picks one product from a candidate list that can be
 * narrowed by typing a search string. Each candidate is wrapped with the extra cost that the
 * group's restrictions set for its base product. The wrapped list is held in a
 * StringSearchCollection, driven by one search algorithm shared by every instance. Setting
 * FilterSearchString triggers the dependency-property callback, which passes the new text to that
 * collection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using IxteMex.Common.Ui.Core.Collections;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Search;
using Reserve = IxteMex.Model.Reserves.ReserveModel;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Localization.Resources;
using IxteMex.Model.Products;

namespace IxteMex.Model.Combos
{
    internal sealed class ComboProductSelectorModel : ComboGroupModel, IComboProductSelectorModel
    {
        /// <summary>
        /// The default is the empty string, and the change callback is the only route from this
        /// property to the candidate filter.
        /// </summary>
        public static readonly DependencyProperty FilterSearchStringProperty = DependencyPropertyHelper<ComboProductSelectorModel>.Register(com => com.FilterSearchString, string.Empty
            , FilterSearchStringChanged_UpdateCache);

        readonly StringSearchCollection<IProductWithAdditionalCost> candidateProducts;

        readonly IBaseComboProductEditModel previousItem;

        /// <summary>
        /// Static and frozen once it is set up, so every selector reuses the same search
        /// configuration.
        /// </summary>
        private static readonly SearchAlgorithm<IProductWithAdditionalCost> Algorithm;

        static ComboProductSelectorModel()
        {
            Algorithm = new SearchAlgorithm<IProductWithAdditionalCost>();
            // Candidates are matched by product name using normalized contains-matching.
            Algorithm.AddProperty(pwac => pwac.Product.Name, PropertySearchMode.ContainsStringNormalized, Reserve.CommentsProperty).Freeze();
        }

        public ComboProductSelectorModel(ComboGroup groupSpecification, int order, ReadOnlyCollection<IProductModel> candidateProducts, IBaseComboProductEditModel previousItem)
            : base(groupSpecification, order)
        {
            this.previousItem = previousItem;

            // The extra cost for each candidate comes from comboGroupResrictions, which is
            // inherited from the base class, and is keyed by the product's BaseProduct.
            var pwacCanditatesProducts = new ObservableCollection<IProductWithAdditionalCost>(
                candidateProducts.Select(p => new ProductWithAdditionalCost(p, comboGroupResrictions.GetAdditionalCostForProduct(p.BaseProduct))));

            // The search collection passes through AddDisposable before being stored, which
            // registers it with this model.
            this.candidateProducts = AddDisposable(StringSearchCollection<IProductWithAdditionalCost>.Create(pwacCanditatesProducts, Algorithm));
        }

        private static void FilterSearchStringChanged_UpdateCache(ComboProductSelectorModel self, DpChangedEventArgs<string> e)
        {
            self.FilterSearchStringPropertyChanged(e);
        }

        public IReadOnlyObservableCollection<IProductWithAdditionalCost> CandidateProducts
        {
            get { return candidateProducts; }
        }

        public IBaseComboProductEditModel PreviousItem
        {
            get { return previousItem; }
        }

        public override bool EditCompleted
        {
            // Backed by EditCompletedProperty from the base class rather than by a field here.
            get { return (bool)GetValue(EditCompletedProperty); }
            set { SetValue(EditCompletedProperty, value); }
        }

        public override string ValidateGroup()
        {
            // Returns the not-selected message with the group name without checking any selection,
            // so the result is the same on every call.
            return string.Format(OrderScreenLocalResources.ProductNotSelectedForComboGroupFormat, Name);
        }

        #region FilterSearchString Property

        public override string FilterSearchString
        {
            get { return (string)GetValue(FilterSearchStringProperty); }
            set { SetValue(FilterSearchStringProperty, value); }
        }

        public override bool IsFilterSearchRequired
        {
            get { return true; }
        }

        private void FilterSearchStringPropertyChanged(DpChangedEventArgs<string> args)
        {
            // The collection gets the raw new value, including an empty string when the filter is
            // cleared.
            candidateProducts.SetSearchString(args.NewValue);
        }

        #endregion
    }
}

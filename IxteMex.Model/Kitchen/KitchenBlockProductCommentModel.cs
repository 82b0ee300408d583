/*
 * A comment row of a kitchen block that carries its height both in conventional units and
 * converted for display, and whether the full comment text is shown.
 */
using System;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using Brarovo.CashServer.Services;

namespace IxteMex.Model.Kitchen
{
    sealed class KitchenBlockProductCommentModel : DisposableModelBase<KitchenBlockProductCommentModel>, IKitchenBlockProductCommentModel
    {
        internal KitchenBlockProductCommentModel(IKitchenOrderItemProductCommentModel comment, double height, bool isForCombo)
        {
            if (comment == null)
                throw new ArgumentNullException("comment");

            IsForCombo = isForCombo;
            Comment = comment;
            ConventionalHeight = height;
            // RealHeight is the unit count times ConventionalUnitHeight from freshly created
            // screen settings, e.g. 3 units at 20 gives 60; IsShowFull copies the setting at
            // construction, so later setting changes do not affect this row.
            RealHeight = ConventionalHeight * KitchenScreenSettings.CreateWithResourcesParamenters().ConventionalUnitHeight;
            IsShowFull = ServiceFactory.Instance.Config.CafeSetup.Instance.RestaurantKitchenSettings.ShowFullKitchenProductComment;
        }

        public IKitchenOrderItemProductCommentModel Comment { get; }
        public double ConventionalHeight { get; }
        public double RealHeight { get; }
        public bool IsShowFull { get; }

        public IKitchenBlock ParentBlockItem { get; set; }

        public bool IsForCombo { get; }
    }
}

/*
 * Describes one piece of a kitchen order item, a chunk, and turns it into the rows of a kitchen
 * display block. The Chunk constructor measures the chunk in conventional units, 2 per row plus
 * the measured comment height, and GetBlockItemsFor emits header, item, comment, component and
 * modifier rows while charging each to a remaining height budget, stopping when the next row no
 * longer fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
    struct Chunk
    {
        public Chunk(IKitchenOrderItemModel cooking, IEnumerable<IKitchenOrderItemModifierModel> modifiers,
                     bool startsWithStubCooking, bool startsWithCourse,bool startsWithCombo, int? primaryComponentIndex = null,
                     int? secondaryComponentIndex = null, bool isAdjacent = false)
            : this()
        {
            StartsWithStubCooking = startsWithStubCooking;
            StartsWithCombo = startsWithCombo;
            // The course flag is dropped for items that carry combo info.
            StartsWithCourse = cooking.ComboInfo == null && startsWithCourse;
            StartsWithAdjacent = isAdjacent;
            Cooking = cooking;
            Modifiers = modifiers.ToList();
            PrimaryComponentIndex = primaryComponentIndex;
            SecondaryComponentIndex = secondaryComponentIndex;

            // Two units per row: the item and each modifier, each header, 4 when both component
            // indexes are set, 2 for a secondary index alone, none for a primary index alone since
            // that component replaces the item row; e.g. 3 modifiers and a course header give 8 +
            // 2 = 10.
            Height = (1 + Modifiers.Count) * 2;
            if (primaryComponentIndex.HasValue && secondaryComponentIndex.HasValue)
                Height += 2;

            if (secondaryComponentIndex.HasValue)
                Height += 2;

            if (startsWithCourse)
                Height += 2;

            if (startsWithCombo)
                Height += 2;

            if (StartsWithAdjacent)
                Height += 2;

            var cookingModel = cooking as IKitchenOrderItemCookingModel;
            // The comment belongs only to a chunk that does not start with a stub cooking, and
            // only cooking models carry one; otherwise both comment fields are cleared.
            if (!startsWithStubCooking && cookingModel?.Comment != null)
            {
                // комментарий может быть только в первой части позиции
                Comment = cookingModel.Comment;
                if (Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CafeSetup.Instance.RestaurantKitchenSettings.ShowFullKitchenProductComment)
                {

                    KitchenScreenSettings settings = KitchenScreenSettings.CreateWithResourcesParamenters();
                    // Column width is the primary screen width over the KdsColumnsCount resource,
                    // less the comment icon block and the block's side margins; the text height at
                    // that width divided by the unit height gives the comment height in units, at
                    // least 2, e.g. 1.5 becomes 2 and 3 stays 3.
                    double widthForComment = (double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / (int)System.Windows.Application.Current.Resources["KdsColumnsCount"] - settings.OrderCommentIconBlockWidth -
                       (settings.KitchenBlockBorderMargin.Left + settings.KitchenBlockBorderMargin.Right);
                    double commentHeightCount = Comment.GetCommentTextHeight(widthForComment) / settings.ConventionalUnitHeight;
                    CommentHeight = commentHeightCount < 2 ? 2 : commentHeightCount; //2 - min height for comment header + main comment
                    Height += CommentHeight;
                }
                else
                {
                    CommentHeight = 2; // min height for comment header + main comment
                    Height += 2;
                }
            }
            else
            {
                CommentHeight = 0;
                Comment = null;
            }
        }

        public double CommentHeight { get; set; }
        public bool StartsWithStubCooking { get; }
        public bool StartsWithAdjacent { get; }
        public bool StartsWithCourse { get; }
        public bool StartsWithCombo { get; }
        public double Height { get; }
        public IList<IKitchenOrderItemModifierModel> Modifiers { get; }
        public IKitchenOrderItemProductCommentModel Comment { get; }
        public IKitchenOrderItemModel Cooking { get; }
        public int? PrimaryComponentIndex { get; }
        public int? SecondaryComponentIndex { get; }
    }

    static class ChunkExtensions
    {
        /// <summary>
        /// An iterator, so the range check runs on the first MoveNext, not at the call; maxHeight
        /// is the units left for this chunk, reduced by 2 per row and by CommentHeight for the
        /// comment.
        /// </summary>
        internal static IEnumerable<IKitchenBlockItemModel> GetBlockItemsFor(this Chunk chunk, double maxHeight, double columnCapacity, bool showCombo)
        {
            if (maxHeight > columnCapacity)
            {
                throw new ArgumentOutOfRangeException("maxHeight", maxHeight, string.Format("Max height cannot be greater than column capacity, but {0} > {1}", maxHeight, columnCapacity));
            }

            if (chunk.StartsWithAdjacent)
            {
                yield return KitchenOrderItemModelExtensions.GetAdjacentUIWrapper();
                maxHeight -= 2;
            }

            if (chunk.StartsWithCourse)
            {
                yield return KitchenOrderItemModelExtensions.GetCourseUIWrapper(chunk.Cooking.Course);
                maxHeight -= 2;
            }

            if (showCombo && chunk.StartsWithCombo)
            {
                yield return KitchenOrderItemModelExtensions.GetComboInfoUIWrapper(chunk.Cooking.ComboInfo);
                maxHeight -= 2;
            }

            if (chunk.PrimaryComponentIndex != null && chunk.SecondaryComponentIndex == null)
            {
                var compound = (IKitchenOrderItemCompoundModel)chunk.Cooking;
                yield return KitchenOrderItemModelExtensions.GetUIWrapper(compound.PrimaryComponent, compound, chunk.StartsWithStubCooking);
            }
            else
            {
                yield return KitchenOrderItemModelExtensions.GetUIWrapper(chunk.Cooking, chunk.StartsWithStubCooking);
            }

            // Headers, the item row and the comment are emitted with no space check.
            maxHeight -= 2;

            if (chunk.Comment != null)
            {
                yield return KitchenOrderItemModelExtensions.GetUIWrapper(chunk.Comment, chunk.CommentHeight, chunk.StartsWithCombo || chunk.Comment.Owner.ComboInfo != null);
                maxHeight -= chunk.CommentHeight;
            }

            // One step past the last modifier lets a component index equal to Modifiers.Count
            // place its row at the end; e.g. 2 modifiers, no headers or comment, maxHeight 6: the
            // item leaves 4, the modifiers leave 2 and 0, and step 2 stops.
            for (var i = 0; i < chunk.Modifiers.Count + 1; i++)
            {
                if (chunk.PrimaryComponentIndex != null && chunk.SecondaryComponentIndex != null && i == chunk.PrimaryComponentIndex.Value)
                {
                    var block = GetBlockItemForCompoundComponent(chunk, ref maxHeight, true);
                    if (block == null)
                        break;

                    yield return block;
                }

                // A secondary component row replaces this step's space check; otherwise fewer than
                // 2 units left, compared after rounding to absorb floating-point remainders from
                // fractional comment heights, ends the rows, and a null component row ends them
                // too.
                if (chunk.SecondaryComponentIndex != null && i == chunk.SecondaryComponentIndex.Value)
                {
                    var block = GetBlockItemForCompoundComponent(chunk, ref maxHeight, false);
                    if (block == null)
                        break;

                    yield return block;
                }
                else if (Math.Round(maxHeight, 3) < Math.Round(2d, 3))
                    break; // not enough space for more modifiers

                if (i < chunk.Modifiers.Count)
                {
                    yield return KitchenOrderItemModelExtensions.GetUIWrapper(chunk.Modifiers[i]);
                    maxHeight -= 2;
                }
            }
        }

        private static IKitchenBlockItemModel GetBlockItemForCompoundComponent(Chunk chunk, ref double maxHeight, bool isPrimary)
        {
            var compound = (IKitchenOrderItemCompoundModel)chunk.Cooking;
            var component = isPrimary ? compound.PrimaryComponent : compound.SecondaryComponent;
            if (component == null)
                throw new ArgumentException("Compound component cannot be null", "chunk");

            // Needs 4 units when any of the component's modifiers are in this chunk, leaving room
            // for one under it, else 2; with too little it returns null and charges nothing.
            var minRequiredHeight = component.Modifiers.Where(m => chunk.Modifiers.Contains(m)).IsEmpty()
                ? 2d
                : 4d;

            if (maxHeight < minRequiredHeight)
                return null;

            maxHeight -= 2;

            return KitchenOrderItemModelExtensions.GetUIWrapper(component, compound, chunk.StartsWithStubCooking);
        }
    }
}

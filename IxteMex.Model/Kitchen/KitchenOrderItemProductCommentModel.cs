/*
 * Models a comment attached to a cooking item and holds its text, a deleted flag and a display
 * status. Update copies the text and deletion state from the latest comment data. It reports to
 * the changes collector only when either value actually changed. Status is never set directly: a
 * static dependency tracker recomputes it from Deleted and the owner's Status whenever either
 * changes.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.ItemsChanges;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Kitchen {
    internal sealed class KitchenOrderItemProductCommentModel : DisposableModelBase<KitchenOrderItemProductCommentModel>,
                                                                IKitchenOrderItemProductCommentModel {
        private static readonly DependenciesTracker<KitchenOrderItemProductCommentModel> Tracker;

        private readonly IKitchenOrderItemCookingModel owner;

        private static readonly DependencyPropertyKey CommentPropertyKey = RegisterReadOnly(o => o.Comment, string.Empty);

        public static readonly DependencyProperty CommentProperty = CommentPropertyKey.DependencyProperty;

        /// <summary>
        /// Stays null until the tracker first resolves it after StartTracking.
        /// </summary>
        private static readonly DependencyPropertyKey StatusPropertyKey = RegisterReadOnly(o => o.Status, (KitchenProductStatus) null);

        public static readonly DependencyProperty StatusProperty = StatusPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey DeletedPropertyKey = RegisterReadOnly(o => o.Deleted, false);

        public static readonly DependencyProperty DeletedProperty = DeletedPropertyKey.DependencyProperty;

        static KitchenOrderItemProductCommentModel() {
            // A deleted comment shows as Cancelled regardless of the owner; otherwise it follows
            // the owner's status.
            Func<KitchenOrderItemProductCommentModel, KitchenProductStatus> statusResolver =
                m => m.Deleted ? KitchenProductStatus.Cancelled : m.owner.Status;

            // Both DeletedProperty and the owner's StatusProperty are registered as triggers.
            // Toggling Deleted or changing the owner's status recomputes Status.
            Tracker = new DependenciesTracker<KitchenOrderItemProductCommentModel>().AddDependency(StatusPropertyKey,
                                                                                                   statusResolver,
                                                                                                   DeletedProperty,
                                                                                                   ObjectPath
                                                                                                       .Create<KitchenOrderItemProductCommentModel>(
                                                                                                           m => m.owner)
                                                                                                       .Combine(
                                                                                                           KitchenOrderItemModel.StatusProperty));
        }

        public KitchenOrderItemProductCommentModel(IKitchenOrderItemCookingModel owner) {
            if (owner == null) {
                throw new ArgumentNullException("owner");
            }

            this.owner = owner;

            // Must come after owner is stored, because the status resolver reads owner.
            StartTracking(Tracker);
        }

        public IKitchenOrderItemCookingModel Owner {
            get {
                return owner;
            }
        }

        internal void Update(
            IKitchenOrderProductItemComment comment, IKitchenOrderItemsChangesCollector changesCollector) {
            string oldComment = Comment;
            // Text matching Environment.NewLine becomes a space, so on Windows "no salt\r\nextra
            // lemon" becomes "no salt extra lemon". A null comment keeps the previous text.
            Comment = comment != null ? comment.Comment.Replace(Environment.NewLine, " ") : Comment;

            bool oldDeleted = Deleted;
            // A null comment counts as deleted. Removing the comment data therefore turns the
            // displayed Status to Cancelled through the tracker.
            Deleted = comment == null || comment.Deleted;

            // Only a real change is reported, along with the owner's current cooking status.
            // Repeated updates with identical data register nothing.
            if (oldDeleted != Deleted || oldComment != Comment) {
                changesCollector.RegisterCommentUpdate(this, owner.Status.CookingStatus);
            }
        }

        public string Comment {
            get {
                return (string) GetValue(CommentProperty);
            }
            private set {
                SetValue(CommentPropertyKey, value);
            }
        }

        public KitchenProductStatus Status {
            get {
                return (KitchenProductStatus) GetValue(StatusProperty);
            }
        }

        public bool Deleted {
            get {
                return (bool) GetValue(DeletedProperty);
            }
            private set {
                SetValue(DeletedPropertyKey, value);
            }
        }
    }
}

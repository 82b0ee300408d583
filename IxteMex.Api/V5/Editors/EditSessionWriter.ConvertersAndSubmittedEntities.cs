/*
 * Maps stubs and items from the API side onto the builder objects of an order being edited, and
 * resolves entities created during one edit session. The converters look up a builder by Id in a
 * chosen collection of the order, item or component. They return null when nothing matches, except
 * for two that throw instead: the root-item converter and the compound-item lookup.
 * SubmittedEntities resolves a new-entity stub to its created entity in two steps: the stub's
 * session number must match the session, and its action number is the key into a shared
 * dictionary. Entity revisions are looked up by Guid in a second dictionary. GetClientCustom loads
 * customer builders through a per-session cache.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
#pragma warning disable 105

using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Security;
using Brarovo.Framework.Common;
using IxteMex.Api.V5.Data.Payments;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.V5.Editors;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using IxteMex.Api.V5.Data.Brd;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
using IEntity = IxteMexApiV5::IxteMex.Api.V5.Data.Common.IEntity;
using IReserve = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IReserve;
using IStreet = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IStreet;
using CachedEntities = IxteMex.Api.V4.Editors.CachedEntities;

namespace IxteMex.Api.V5.Editors {
	internal sealed partial class EditSessionWriter : IDisposable {
		#region Converters

		/// <summary>
		/// Searches only the top-level order items, not nested children. It returns null when no
		/// compound item has the stub's Id, and SingleOrDefault throws InvalidOperationException if
		/// two do.
		/// </summary>
		internal static ICompoundOrderItemBuilder ConvertOrderCompoundItem(IOrderCompoundItemStub entityStub, IBaseOrderBuilder order) {
			return order.Items.OfType<ICompoundOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
		}

        /// <summary>
        /// Same top-level search as the compound converter, for cooking items. Null means not
        /// found, and the caller must raise the error.
        /// </summary>
        internal static ICookingOrderItemBuilder ConvertOrderCookingItem(IOrderCookingItemStub entityStub, IBaseOrderBuilder order) {
            return order.Items.OfType<ICookingOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
        }

		/// <summary>
		/// The overload is chosen by the static type of the second argument, and each overload
		/// searches a different collection. This one looks only at the product item's own choice
		/// binding entries, so a modifier attached elsewhere yields null.
		/// </summary>
		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, IProductOrderItemBuilder orderItem) {
			return orderItem.ChoiceBindingEntries.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		/// <summary>
		/// Searches only the modifiers common to the whole compound item, not those of its primary
		/// or secondary component.
		/// </summary>
		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundOrderItemBuilder orderItem) {
			return orderItem.CommonModifiers.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		/// <summary>
		/// Searches only this component's modifiers. Modifiers shared by the owning compound item
		/// live in CommonModifiers, so they are not found here.
		/// </summary>
		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundItemComponentBuilder component) {
			return component.Modifiers.SingleOrDefault(c => c.Id == entityStub.Id);
		}

        /// <summary>
        /// Use this overload when the parent is unknown. It filters everything
        /// Services.Orders.GetIncludedEntries returns for the order down to choice binding entries,
        /// so it finds a modifier wherever that method reaches.
        /// </summary>
        internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, IBaseOrderBuilder order) {
            return Services.Orders.GetIncludedEntries(order).OfType<IChoiceBindingEntryBuilder>().SingleOrDefault(c => c.Id == entityStub.Id);
        }

        /// <summary>
        /// Returns the services-side payment item, a different type from the API's IPaymentItem. It
        /// is null when the order has no payment with that Id.
        /// </summary>
        internal static Brarovo.CashServer.Services.Data.IPaymentItem ConvertPaymentItem(IPaymentItemStub entityStub, IBaseOrderBuilder order) {
            return order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is checked until the result is enumerated. Products
        /// are matched to order.Items by Id, and the first product without a match throws after
        /// earlier matches have been yielded. For example, products [A, B] with only A in the order
        /// yield A's builder, then throw for B. An empty products sequence yields nothing.
        /// </summary>
        internal static IEnumerable<IRootOrderItemBuilder> ConvertOrderRootItems(IEnumerable<IOrderRootItem> products, IBaseOrderBuilder order) {
            foreach (var mergeResult in products.LeftOuterJoin(order.Items, item => item.Id, item => item.Id)) {
                if (mergeResult.Second.IsEmpty) {
                    throw new EntityNotFoundException(mergeResult.First.Id, typeof(IOrderRootItem));
                }
                // Value is read only after IsEmpty has been ruled out for this pair.
                yield return mergeResult.Second.Value;
            }
        }
        
		internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent(IOrderCompoundItemComponentStub entityStub, IBaseOrderBuilder order) {
			var componentId = entityStub.Id;
			// Like the other converters, this returns null for a missing component (searching all
			// nested children), leaving the not-found error to the caller.
			return order.Items.WithAllChildren().OfType<ICompoundItemComponentBuilder>().SingleOrDefault(i => i.Id == componentId);
		}

		/// <summary>
		/// Unlike the converters, this uses Single, so it throws if no top-level compound item owns
		/// the component or if more than one does. The component matches when it is either the
		/// primary component or the secondary one. SecondaryComponent may be null and is checked
		/// before its Id is read.
		/// </summary>
		internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent(ICompoundItemComponentBuilder component, IBaseOrderBuilder order) {
			return order.Items.OfType<ICompoundOrderItemBuilder>()
				.Single(i => i.PrimaryComponent.Id == component.Id || (i.SecondaryComponent != null && i.SecondaryComponent.Id == component.Id));
		}

		#endregion

        #region Submitted entities

        /// <summary>
        /// The whole state is three fields set once in the constructor. Serializing an instance
        /// also serializes the stubs dictionary and every entity stored in it.
        /// </summary>
        [Serializable]
        private sealed class SubmittedEntities : ISubmittedEntities {
            /// <summary>
            /// Every Get overload compares the stub's SessionNumber with this value and throws
            /// ArgumentOutOfRangeException on a mismatch. This keeps stubs from one session out of
            /// another session's lookups.
            /// </summary>
            private readonly int sessionNumber;
            /// <summary>
            /// Keys are the action numbers of the session, and each value is the entity created by
            /// that action. The Get overloads cast the value to the type the stub names.
            /// </summary>
            private readonly IDictionary<int, IEntity> stubs;
            /// <summary>
            /// Holds revisions keyed by entity Guid. Ids missing from it make GetRevision throw.
            /// </summary>
            private readonly IDictionary<Guid, int> updatedEntityRevisions;

            /// <summary>
            /// The dictionaries are stored as passed, not copied.
            /// </summary>
            internal SubmittedEntities(IDictionary<int, IEntity> stubs, int sessionNumber, IDictionary<Guid, int> updatedEntityRevisions) {
                this.stubs = stubs;
                this.sessionNumber = sessionNumber;
                this.updatedEntityRevisions = updatedEntityRevisions;
            }

            /// <summary>
            /// T only names the entity type in the exception. The lookup itself uses the id alone,
            /// so the same Guid returns the same revision for any T.
            /// </summary>
            public int GetRevision<T>(Guid id) where T : IEntity {
                int revision;
                if (updatedEntityRevisions.TryGetValue(id, out revision)) {
                    return revision;
                }

                throw new EntityNotFoundException(id, typeof(T));
            }

            /// <summary>
            /// Every Get overload follows the same steps. First the stub is cast to NewEntityStub,
            /// which throws InvalidCastException for any other implementation. Then the session
            /// number is checked. Finally the entity is read by ActionNumber, which throws
            /// KeyNotFoundException if the action is absent and InvalidCastException if the stored
            /// entity is another type. For example, in session 3 a stub with SessionNumber 3 and
            /// ActionNumber 7 returns stubs[7].
            /// </summary>
            public IOrderGuestItem Get(INewOrderGuestItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderGuestItem) stubs[realStub.ActionNumber];
            }

            public IOrderCombo Get(INewOrderComboStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderCombo) stubs[realStub.ActionNumber];
            }

            public IOrderRootItem Get(INewOrderRootItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderRootItem) stubs[realStub.ActionNumber];
            }

            public IOrderCookingItem Get(INewOrderCookingItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderCookingItem) stubs[realStub.ActionNumber];
            }

            public IOrderProductItem Get(INewOrderProductItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderProductItem) stubs[realStub.ActionNumber];
            }

            public IOrderServiceItem Get(INewOrderServiceItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderServiceItem) stubs[realStub.ActionNumber];
            }

            public IOrderCompoundItem Get(INewOrderCompoundItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderCompoundItem) stubs[realStub.ActionNumber];
            }

            public IOrderCompoundItemComponent Get(INewOrderCompoundItemComponentStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderCompoundItemComponent) stubs[realStub.ActionNumber];
            }

            public IOrderModifierItem Get(INewOrderModifierItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrderModifierItem) stubs[realStub.ActionNumber];
            }

            /// <summary>
            /// Only IOrder is cast here. A delivery order stored under the same action number is
            /// resolved through the INewDeliveryOrderStub overload below.
            /// </summary>
            public IOrder Get(INewOrderStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
					throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IOrder) stubs[realStub.ActionNumber];
			}

			public IDeliveryOrder Get(INewDeliveryOrderStub entityStub) {
                var realStub = (NewEntityStub)entityStub;
                if (realStub.SessionNumber != this.sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IDeliveryOrder)this.stubs[realStub.ActionNumber];
            }

            public IReserve Get(INewReserveStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != this.sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IReserve) this.stubs[realStub.ActionNumber];
            }

            public IStreet Get(INewStreetStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != this.sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IStreet) this.stubs[realStub.ActionNumber];
            }

            public IClient Get(INewClientStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != this.sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IClient) this.stubs[realStub.ActionNumber];
            }

            /// <summary>
            /// The return type is qualified with the alias because Brarovo.CashServer.Services.Data
            /// also declares an IPaymentItem.
            /// </summary>
            public IxteMexApiV5::IxteMex.Api.V5.Data.Payments.IPaymentItem Get(INewPaymentItemStub entityStub) {
                var realStub = (NewEntityStub) entityStub;
                if (realStub.SessionNumber != sessionNumber) {
                    throw new ArgumentOutOfRangeException(nameof(entityStub), "Entity was created in another edit session.");
                }

                return (IxteMexApiV5::IxteMex.Api.V5.Data.Payments.IPaymentItem) stubs[realStub.ActionNumber];
            }
        }

		#endregion

        #region Customer helper methods
        
        /// <summary>
        /// Guid.Empty is rejected as an anonymous guest before any lookup. On a cache hit, the
        /// builder already created is returned, so every call in the session for one client shares
        /// the same builder and its edits. On a miss, the entity is loaded, a builder is created
        /// from it and cached, and the method throws EntityNotFoundException if the entity does not
        /// exist.
        /// </summary>
        private static ICustomerBuilder GetClientCustom(CachedEntities cache, Guid entityId) {
	        if (entityId == Guid.Empty) {
                throw new CannotUseInactiveEntityException(entityId, "Client is anonymous guest");
	        }

            // Checking the key first keeps the Add below from ever seeing a duplicate key.
            if (cache.Clients.ContainsKey(entityId)) {
                return cache.Clients[entityId];
            }

            var customer = Services.CommonEntities.Get<ICustomerEntity>(entityId);
            if (customer == null) {
                throw new EntityNotFoundException(entityId, typeof (IClient));
            }

            var customerBuilder = customer.CreateBuilder();
            // The builder is cached only after the entity is found, so an unknown id is looked up
            // again on each call and throws each time.
            cache.Clients.Add(entityId, customerBuilder);

            return customerBuilder;
        }
		#endregion
	}
}

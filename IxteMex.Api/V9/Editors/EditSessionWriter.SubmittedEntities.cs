/*
 * Maps the stubs an edit session handed out for entities it created back to those entities, and
 * reports the revisions of entities it changed. The nested SubmittedEntities object gets three
 * values at construction and afterwards only reads them. Each typed Get converts the caller's stub
 * back to a NewEntityStub and rejects stubs from a different session number. It then returns the
 * entity stored under the stub's action number, cast to the requested interface. GetRevision looks
 * up a changed entity's revision by its id.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using IxteMexApiV9::IxteMex.Api.Data.Brd;
    using IxteMexApiV9::IxteMex.Api.Data.Common;
    using IxteMexApiV9::IxteMex.Api.Data.Orders;
    using IxteMexApiV9::IxteMex.Api.Data.Payments;
    using IxteMexApiV9::IxteMex.Api.Editors;
    using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
    using IxteMexApiV9::IxteMex.Api.Exceptions;

    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// [Serializable] and [DataContract] allow the object to be stored by runtime serialization
        /// or by a data contract serializer, and the [DataMember] fields are what the latter
        /// carries. Warning 618, use of an obsolete member, is silenced around the class.
        /// </summary>
        [Serializable]
        [DataContract]        
#pragma warning disable 618
        private sealed partial class SubmittedEntities : ISubmittedEntities
        {
            // The fields V8's SubmittedEntities holds: the entities the session created, by the number of the
            // action that created each, the session's number and the revisions of the changed entities, by id.
            [DataMember]
            private readonly IDictionary<int, IEntity> stubs;

            /// <summary>
            /// A stub's SessionNumber must equal this value for any typed Get to accept it.
            /// </summary>
            [DataMember]
            private readonly int sessionNumber;

            /// <summary>
            /// Keyed by entity id; GetRevision is its only reader here.
            /// </summary>
            [DataMember]
            private readonly IDictionary<Guid, int> updatedEntityRevisions;

            /// <summary>
            /// The arguments are kept by reference without checks. Both dictionaries must be
            /// non-null for lookups to work, and they stay shared with the caller, so later changes
            /// the caller makes to them show up in lookups.
            /// </summary>
            internal SubmittedEntities(IDictionary<int, IEntity> stubs, 
                                       int sessionNumber,
                                       IDictionary<Guid, int> updatedEntityRevisions)
            {
                this.stubs = stubs;
                this.sessionNumber = sessionNumber;
                this.updatedEntityRevisions = updatedEntityRevisions;
            }

            ///<inheritdoc cref="ISubmittedEntities.GetRevision{T}"/>
            public int GetRevision<T>(Guid id) where T : IEntity
            {
                // T only names the type in the exception; the revision is found by id alone. For
                // example, with {A: 5}, GetRevision<IOrder>(A) returns 5 regardless of T, and any
                // id not in the dictionary throws EntityNotFoundException.
                int result;
                if (updatedEntityRevisions.TryGetValue(id, out result))
                    return result;

                throw new EntityNotFoundException(id, typeof(T));
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderGuestItemStub)"/>
            public IOrderGuestItem Get(INewOrderGuestItemStub entityStub)
            {
                // The direct cast throws InvalidCastException for any stub object that is not a
                // NewEntityStub. A null stub passes the cast and then throws
                // NullReferenceException on SessionNumber.
                var stub = (NewEntityStub)entityStub;

                // Example: with sessionNumber 7, a stub with SessionNumber 7 and ActionNumber 3
                // passes and maps to stubs[3]. A stub with SessionNumber 6 throws here, even if
                // stubs contains key 3.
                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // The indexer throws KeyNotFoundException when no entity was recorded for that
                // action number. The cast throws InvalidCastException when the entity recorded
                // there is not an IOrderGuestItem.
                return (IOrderGuestItem)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(INewOrderComboStub)"/>
            public IOrderCombo Get(INewOrderComboStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Same session check and lookup as the guest item overload: the action number
                // picks the entity, and the requested interface only decides the cast.
                return (IOrderCombo)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderRootItemStub)"/>
            public IOrderRootItem Get(INewOrderRootItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // The overloads differ only in the stub interface they accept and the cast they
                // apply. A new entity kind needs an overload with these same three steps.
                return (IOrderRootItem)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderCookingItemStub)"/>
            public IOrderCookingItem Get(INewOrderCookingItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Lookup is by action number alone, so two stubs from this session with the same
                // ActionNumber return the same stored entity.
                return (IOrderCookingItem)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderProductItemStub)"/>
            public IOrderProductItem Get(INewOrderProductItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Throws InvalidCastException if the action number belongs to an entity of another
                // kind than IOrderProductItem.
                return (IOrderProductItem)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderServiceItemStub)"/>
            public IOrderServiceItem Get(INewOrderServiceItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Service items use the same three steps: the stub type cast, the session
                // comparison, then the dictionary lookup and interface cast.
                return (IOrderServiceItem)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderServiceItemPeriodStub)"/>
            public IOrderServiceItemPeriod Get(INewOrderServiceItemPeriodStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // A period stub from another session fails the comparison above, whatever its
                // action number.
                return (IOrderServiceItemPeriod)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderCompoundItemStub)"/>
            public IOrderCompoundItem Get(INewOrderCompoundItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // The session check runs before the dictionary is touched, so a stub from another
                // session yields ArgumentOutOfRangeException rather than a KeyNotFoundException or
                // an unrelated entity from this session.
                return (IOrderCompoundItem)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderCompoundItemComponentStub)"/>
            public IOrderCompoundItemComponent Get(
                INewOrderCompoundItemComponentStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Components are stored in the same dictionary as their compound items; only their
                // action numbers keep them apart.
                return (IOrderCompoundItemComponent)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderModifierItemStub)"/>
            public IOrderModifierItem Get(INewOrderModifierItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                return (IOrderModifierItem)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewOrderStub)"/>
            public IOrder Get(INewOrderStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Orders come from the same stubs dictionary as their items; action numbers, not
                // entity kinds, distinguish them.
                return (IOrder)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewDeliveryOrderStub)"/>
            public IDeliveryOrder Get(INewDeliveryOrderStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // The result is stubs[ActionNumber] cast to IDeliveryOrder; an entity there that
                // does not implement it throws InvalidCastException.
                return (IDeliveryOrder)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewReserveStub)"/>
            public IReserve Get(INewReserveStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Reserves follow the same rule: the stub must come from this session and its
                // action number must have been recorded.
                return (IReserve)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewStreetStub)"/>
            public IStreet Get(INewStreetStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Streets created in the session are looked up here just like order entities,
                // through the one dictionary.
                return (IStreet)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewClientStub)"/>
            public IClient Get(INewClientStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // A client stub from another session is refused here before any lookup.
                return (IClient)stubs[stub.ActionNumber];
            }

            ///<inheritdoc cref="ISubmittedEntities.Get(IxteMexApiV9::IxteMex.Api.Editors.Stubs.INewPaymentItemStub)"/>
            public IPaymentItem Get(INewPaymentItemStub entityStub)
            {
                var stub = (NewEntityStub)entityStub;

                if (stub.SessionNumber != sessionNumber)
                    throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

                // Payment items follow the same rule: a stub from this session, a recorded action
                // number and a stored entity that implements IPaymentItem. Any other combination
                // throws.
                return (IPaymentItem)stubs[stub.ActionNumber];
            }
        }
#pragma warning restore 618
    }
}

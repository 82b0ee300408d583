/*
 * Maps the outcome of a finished edit session back to caller-held handles: new entities are found
 * through the stub returned when they were created, and revisions of updated entities through
 * their id. All state is three values fixed at construction and only read afterwards, so the
 * methods can be called in any order. Every Get overload checks the stub's session number against
 * the stored one, then fetches the entity from the action-number map and casts it to the
 * overload's return interface. GetRevision is separate and uses just the id-to-revision map.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class EditSessionWriter : IDisposable
	{
		[Serializable]
		[System.Runtime.Serialization.DataContract]
		private sealed partial class SubmittedEntities : IxteMexApiV10::IxteMex.Api.Editors.ISubmittedEntities
		{
			/// <summary>
			/// Entities created in the session, keyed by the stub's action number; the Get
			/// overloads read it with the indexer, which throws KeyNotFoundException when the
			/// action number has no entry.
			/// </summary>
			[System.Runtime.Serialization.DataMember]
			private readonly IDictionary<int, IxteMexApiV10::IxteMex.Api.Data.Common.IEntity> stubs;

			/// <summary>
			/// Session identity checked against every stub; a mismatch means the stub belongs to
			/// other results and is refused with ArgumentOutOfRangeException naming the entityStub
			/// parameter.
			/// </summary>
			[System.Runtime.Serialization.DataMember]
			private readonly int sessionNumber;

			/// <summary>
			/// Maps entity id to the revision produced for it; GetRevision is its only reader.
			/// </summary>
			[System.Runtime.Serialization.DataMember]
			private readonly IDictionary<Guid, int> updatedEntityRevisions;

			/// <summary>
			/// Keeps the caller's dictionary instances rather than copies, so the readonly modifier
			/// fixes only the references, not their contents.
			/// </summary>
			internal SubmittedEntities(IDictionary<int, IxteMexApiV10::IxteMex.Api.Data.Common.IEntity> stubs, int sessionNumber, IDictionary<Guid, int> updatedEntityRevisions)
			{
				this.stubs = stubs;
				this.sessionNumber = sessionNumber;
				this.updatedEntityRevisions = updatedEntityRevisions;
			}

			/// <summary>
			/// Looks the id up once with TryGetValue: a hit returns the stored revision, such as 12
			/// for an id mapped to 12, and a miss throws EntityNotFoundException built from the id
			/// and typeof(T), which is the only use of T.
			/// </summary>
			public int GetRevision<T>(Guid id) where T : IxteMexApiV10::IxteMex.Api.Data.Common.IEntity
			{
				if (updatedEntityRevisions.TryGetValue(id, out var revision))
					return revision;
				throw new IxteMexApiV10::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(T));
			}

			/// <summary>
			/// Turns a guest-item stub into its created entity in three steps whose order matters:
			/// the cast gives access to SessionNumber and ActionNumber, the session check prevents
			/// a lookup with a foreign stub, and the final cast narrows IEntity to the returned
			/// type.
			/// </summary>
			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderGuestItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderGuestItemStub entityStub)
			{
				// Throws InvalidCastException when the stub is an implementation of the stub
				// interface other than NewEntityStub.
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				// Example: results built with sessionNumber 2 accept a stub whose SessionNumber is
				// 2 and reject one with 5, even when stubs has an entry for that stub's action
				// number.
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				// The indexer is used rather than TryGetValue, so a missing action number surfaces
				// as KeyNotFoundException; an entity of another type that is present fails the
				// cast with InvalidCastException.
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderGuestItem)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderComboStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCombo)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderRootItemStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderRootItem)stubs[stub.ActionNumber];
			}

			/// <summary>
			/// Each remaining overload repeats these three steps and differs only in the stub
			/// interface it accepts and the interface it casts to.
			/// </summary>
			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderCookingItemStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderProductItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderProductItemStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderProductItem)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderServiceItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderServiceItemStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderServiceItem)stubs[stub.ActionNumber];
			}

			/// <summary>
			/// Service item periods go through the same session check and action-number lookup
			/// before the cast to IOrderServiceItemPeriod.
			/// </summary>
			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderServiceItemPeriod Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderServiceItemPeriodStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderServiceItemPeriod)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderCompoundItemStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItem)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderCompoundItemComponentStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderModifierItemStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderModifierItem)stubs[stub.ActionNumber];
			}

			/// <summary>
			/// Returns the stored entity as IOrder; the lookup itself is identical to the other
			/// overloads.
			/// </summary>
			public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewOrderStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewDeliveryOrderStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder)stubs[stub.ActionNumber];
			}

			/// <summary>
			/// Reserve, street and client stubs are resolved the same way, with the result cast to
			/// the matching interface from the Brd namespace.
			/// </summary>
			public IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewReserveStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewStreetStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet)stubs[stub.ActionNumber];
			}

			public IxteMexApiV10::IxteMex.Api.Data.Brd.IClient Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewClientStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Brd.IClient)stubs[stub.ActionNumber];
			}

			/// <summary>
			/// The payment-item overload closes the set; no overload modifies stubs, so resolving
			/// one stub twice returns the same stored instance.
			/// </summary>
			public IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem Get(IxteMexApiV10::IxteMex.Api.Editors.Stubs.INewPaymentItemStub entityStub)
			{
				IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub stub = (IxteMexApiV10::IxteMex.Api.Editors.Stubs.NewEntityStub) entityStub;
				if (stub.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");
				return (IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem)stubs[stub.ActionNumber];
			}
		}
	}
}

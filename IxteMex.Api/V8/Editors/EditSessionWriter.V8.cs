/*
 * Holds the outcome of an edit session, typed against the assembly aliased IxteMexApiV8. The
 * extern alias points the aliased using directives below at that assembly's interfaces.
 * SubmittedEntities keeps three DataContract members that serialize together: the created entities
 * keyed by the action number that made each, the revisions of the changed entities by id, and the
 * session's number. A Get call narrows the stub to NewEntityStub and checks that it came from this
 * session. It then reads the entity stored under the stub's action number and casts it to the
 * interface the overload returns.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;
using IxteMexApiV8::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V8.Editors
{
	#pragma warning disable CS0612, CS0618
	internal sealed partial class EditSessionWriter : IDisposable
	{
		#region Nested type: SubmittedEntities

		[Serializable]
		[DataContract]
		private sealed partial class SubmittedEntities : ISubmittedEntities
		{
			/// <summary>The entities the session created, by the number of the action that created each.</summary>
			[DataMember]
			private readonly IDictionary<int, IEntity> stubs;

			/// <summary>
			/// Identifies the session that produced this result; stubs carrying any other
			/// SessionNumber are turned away by each Get.
			/// </summary>
			[DataMember]
			private readonly int sessionNumber;

			/// <summary>The revisions of the changed entities, by id.</summary>
			[DataMember]
			private readonly IDictionary<Guid, int> updatedEntityRevisions;

			/// <summary>
			/// Assigns the callers' dictionaries directly, so this object shares them and reflects
			/// any later edits made through the same references.
			/// </summary>
			internal SubmittedEntities(
				IDictionary<int, IEntity> stubs,
				int sessionNumber,
				IDictionary<Guid, int> updatedEntityRevisions)
			{
				this.stubs = stubs;
				this.sessionNumber = sessionNumber;
				this.updatedEntityRevisions = updatedEntityRevisions;
			}

			/// <summary>
			/// Returns the recorded revision for the id. If updatedEntityRevisions has no such key,
			/// it throws EntityNotFoundException with the id and typeof(T); T serves no other
			/// purpose in this method. For example, GetRevision&lt;IReserve&gt;(y) for an
			/// unrecorded y names IReserve in the error.
			/// </summary>
			public int GetRevision<T>(Guid id)
				where T : IEntity
			{
				int revision;
				if (updatedEntityRevisions.TryGetValue(id, out revision))
					return revision;
				throw new EntityNotFoundException(id, typeof(T));
			}

			/// <summary>
			/// All the Get overloads share this body and differ only in stub parameter and result
			/// cast.
			/// </summary>
			public IOrderGuestItem Get(INewOrderGuestItemStub entityStub)
			{
				// Only NewEntityStub instances get past this cast; any other implementation throws
				// InvalidCastException. A null argument throws NullReferenceException on the next
				// line.
				NewEntityStub s = (NewEntityStub)entityStub;
				// Example: a stub with SessionNumber 2 and ActionNumber 6, checked here against
				// sessionNumber 2, continues to stubs[6]; against sessionNumber 3 it throws
				// ArgumentOutOfRangeException.
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				// A missing action-number key throws KeyNotFoundException from the IDictionary
				// indexer, and a stored entity that is not an IOrderGuestItem throws
				// InvalidCastException.
				return (IOrderGuestItem)stubs[s.ActionNumber];
			}

			/// <summary>
			/// Combos follow the same checks; the value stored under the action number must
			/// implement IOrderCombo.
			/// </summary>
			public IOrderCombo Get(INewOrderComboStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderCombo)stubs[s.ActionNumber];
			}

			public IOrderRootItem Get(INewOrderRootItemStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderRootItem)stubs[s.ActionNumber];
			}

			public IOrderCookingItem Get(INewOrderCookingItemStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderCookingItem)stubs[s.ActionNumber];
			}

			public IOrderProductItem Get(INewOrderProductItemStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderProductItem)stubs[s.ActionNumber];
			}

			public IOrderServiceItem Get(INewOrderServiceItemStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderServiceItem)stubs[s.ActionNumber];
			}

			public IOrderServiceItemPeriod Get(INewOrderServiceItemPeriodStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderServiceItemPeriod)stubs[s.ActionNumber];
			}

			public IOrderCompoundItem Get(INewOrderCompoundItemStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderCompoundItem)stubs[s.ActionNumber];
			}

			public IOrderCompoundItemComponent Get(INewOrderCompoundItemComponentStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderCompoundItemComponent)stubs[s.ActionNumber];
			}

			public IOrderModifierItem Get(INewOrderModifierItemStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrderModifierItem)stubs[s.ActionNumber];
			}

			/// <summary>
			/// Orders resolve by the same steps, so the entity stored under the stub's action
			/// number must implement IOrder.
			/// </summary>
			public IOrder Get(INewOrderStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IOrder)stubs[s.ActionNumber];
			}

			public IDeliveryOrder Get(INewDeliveryOrderStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IDeliveryOrder)stubs[s.ActionNumber];
			}

			public IReserve Get(INewReserveStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IReserve)stubs[s.ActionNumber];
			}

			public IStreet Get(INewStreetStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IStreet)stubs[s.ActionNumber];
			}

			public IClient Get(INewClientStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IClient)stubs[s.ActionNumber];
			}

			/// <summary>
			/// The last overload maps payment-item stubs the same way, with the same session check
			/// and the same lookup and cast failures.
			/// </summary>
			public IPaymentItem Get(INewPaymentItemStub entityStub)
			{
				NewEntityStub s = (NewEntityStub)entityStub;
				if (s.SessionNumber != sessionNumber)
					throw new ArgumentOutOfRangeException("entityStub", "Entity was created in another edit session.");

				return (IPaymentItem)stubs[s.ActionNumber];
			}
		}

		#endregion
	}
	#pragma warning restore CS0612, CS0618
}

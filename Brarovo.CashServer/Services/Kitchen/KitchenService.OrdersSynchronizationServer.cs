/*
 * Serves kitchen orders to remote kitchen clients by long polling. A client calls
 * ConnectToSynchronizationSession, which checks the server id and the client's reported orders and
 * returns the session id with the ids of orders no longer present. GetUpdatedOrders with that
 * session id then either returns the changes after the client's revision at once or parks the
 * request. OnKitchenOrdersUpdated records each change in existingOrders or deletedOrders, advances
 * currentSyncRevision and answers every parked request. syncObj guards these collections,
 * waitingRequests and currentSyncRevision, and replies are sent outside it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data;
using System.Linq;
using System.ServiceModel;
using FluentValidation;
using FluentValidation.Results;
using IpcServiceFramework.Interfaces;
using log4net;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging.Abstractions;
using Brarovo.CashServer.Common.Validation;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Configs.DeliveryRestrictions;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.CodingService;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Replication;
using Brarovo.CashServer.Services.History;
using Brarovo.CashServer.Services.Hosting;
using Brarovo.CashServer.Services.Hosting.Extensions.DependencyInjection;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Services.Replication;
using Brarovo.CashServer.Services.Replication.Entities;
using Brarovo.CashServer.Services.SchedulerService;
using Brarovo.CashServer.Services.SystemConstants;
using Brarovo.CashServer.Services.ThreadStarters;
using Brarovo.CashServer.Services.Utility;
using Brarovo.CashServer.Sync;
using Brarovo.CashServer.Utils;
using Brarovo.CashServer.Utils.CloudBilling;
using Brarovo.Data;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Kitchen
{
	internal sealed partial class KitchenService
	{
		private sealed partial class MainCashKitchenService : IKitchenServiceInstance
		{
			private sealed partial class OrdersSynchronizationServer : IDisposable
			{
				private static readonly ILog Log = LogFactory.Instance.GetLogger<OrdersSynchronizationServer>();

				/// <summary>
				/// Returns a completed result when something changed after the client's revision;
				/// otherwise it returns a pending result that OnKitchenOrdersUpdated completes or
				/// fails, or that ends when the client disconnects or the application stops.
				/// </summary>
				[NotNull]
				public IAsyncResult GetUpdatedOrders(int kitchenClientRevision, Guid synchronizationSessionId, int clientServerRevision)
				{
					// A session id other than the current one is refused with a fault carrying
					// both ids, before any revision is looked at.
					if (synchronizationSessionId != sessionId)
					{
						Log.InfoFormat(
							"Refused request: synchronization session mismatch (expected: {0}, actual: {1}, client revision: {2}",
							sessionId,
							synchronizationSessionId,
							kitchenClientRevision);
						throw FaultException<SynchronizationSessionMismatch>(new SynchronizationSessionMismatch
						{
							ServerSessionId = sessionId,
							ClientSessionId = synchronizationSessionId
						});
					}

					var currentServerRevision = serverEntitiesManager.EntitiesUpdateRevision;
					// The client must already hold at least the current server entities revision:
					// with client 5 and server 7 the request is refused, while 7 or 8 passes.
					if (clientServerRevision < currentServerRevision)
					{
						Log.InfoFormat(
							"Refused request: client's rms server revision {0} is less than {1}",
							clientServerRevision,
							currentServerRevision);
						throw FaultException<RmsServerRevisionMismatch>(new RmsServerRevisionMismatch
						{
							ServerRevision = currentServerRevision,
							ClientRevision = clientServerRevision
						});
					}

					lock (syncObj)
					{
						if (kitchenClientRevision < currentSyncRevision)
						{
							// Deleted entries go out with a null SerializedOrder, followed by
							// existing orders whose revision lies above kitchenClientRevision and
							// up to currentSyncRevision. With client 10 and current 13, orders at
							// revisions 11 to 13 are sent.
							var transferredOrders = deletedOrders.Range(kitchenClientRevision, false, currentSyncRevision, true)
								.Select(x => new RemoteKitchenOrder { Id = x.Value, SerializedOrder = null, Revision = x.Key })
								.Concat(GetExistingOrders(kitchenClientRevision, currentSyncRevision))
								.ToArray();

							// When the range holds nothing, the request falls through to long
							// polling instead of returning an empty array.
							if (transferredOrders.Length != 0)
							{
								Log.InfoFormat("Immediate response: transferred {0} orders", transferredOrders.Length);
								return TaskUtils.ToCompletedTask(transferredOrders);
							}
						}

						// The client's server revision is stored as the request's Properties and
						// is checked again when an order update arrives.
						var request = new LongPollingRequestContext<RemoteKitchenOrder[], int>(
							clientServerRevision,
							HandleDisconnectedClient,
							null,
							null,
							hostApplicationLifetime.ApplicationStopping
						);
						// Added under the same lock as the revision check above, so an update
						// cannot slip in between the check and the parking.
						waitingRequests.Add(request);

						return request.AsyncResult;
					}
				}

				public SynchronizationSessionInfo ConnectToSynchronizationSession(Guid kitchenServerId, EntityCheckInfo[] entityCheckInfos)
				{
					if (serverId != kitchenServerId)
					{
						Log.ErrorFormat("Received request for another server. My server id: {0}, requested server id: {1}", serverId, kitchenServerId);
						throw FaultException<ServerIdMismatch>(new ServerIdMismatch { ActualServerId = serverId, ClientExpectedServerId = kitchenServerId });
					}

					// Faults raised by the compatibility check reach the caller, and no session
					// info is returned.
					var deletedOrderIds = CheckCompatibilityAndGetDeletedOrders(entityCheckInfos);
					return new SynchronizationSessionInfo { SessionId = sessionId, DeletedOrders = deletedOrderIds };
				}

				private bool HandleDisconnectedClient(LongPollingRequestContext<RemoteKitchenOrder[], int> request)
				{
					lock (syncObj)
					{
						// Returns false when OnKitchenOrdersUpdated has already taken and cleared
						// the request.
						return waitingRequests.Remove(request);
					}
				}

				private void OnKitchenOrdersUpdated(IKitchenOrder order, bool deleted, int syncRevision)
				{
					var currentServerRevision = serverEntitiesManager.EntitiesUpdateRevision;

					LongPollingRequestContext<RemoteKitchenOrder[], int>[] waitingRequestsToNotify, requestsToThrowRevisionMismatch;
					lock (syncObj)
					{
						// The revision advances even when no request is waiting, so a later
						// GetUpdatedOrders finds this change in the stored collections.
						currentSyncRevision = syncRevision;

						if (deleted)
						{
							existingOrders.Remove(order.Id);
							deletedOrders.Add(syncRevision, order.Id);
						}
						else
						{
							// Only the latest revision of each order is kept, so an order changed
							// twice is sent once with its newest state.
							existingOrders[order.Id] = new KeyValuePair<int, IKitchenOrder>(syncRevision, order);
						}

						if (waitingRequests.Count == 0)
						{
							// Returns early, so the order is not converted when nobody waits.
							return;
						}

						// Requests whose client server revision is still current get the order;
						// the rest get a revision mismatch fault.
						waitingRequestsToNotify = waitingRequests.Where(x => x.Properties >= currentServerRevision).ToArray();
						requestsToThrowRevisionMismatch = waitingRequests.Where(x => x.Properties < currentServerRevision).ToArray();

						// Clearing the list means each parked request is answered exactly once;
						// the client must send a new request for further changes.
						waitingRequests.Clear();
					}

					// Serialization runs outside the lock so it does not hold back other callers.
					var transferredOrder = ConvertKitchenOrderToRemoteKitchenOrder(order, deleted, syncRevision);

					// Each notified client receives a one-element array holding only this change.
					waitingRequestsToNotify.ForEach(request => request.OnCompleted(new[] { transferredOrder }));
					foreach (var request in requestsToThrowRevisionMismatch)
					{
						var faultDetail = new RmsServerRevisionMismatch { ClientRevision = request.Properties, ServerRevision = currentServerRevision };
						request.OnError(FaultException<RmsServerRevisionMismatch>(faultDetail));
					}

					Log.DebugFormat(
						"Delayed response: transferred 1 order ({0}, {1}) to {2} clients and refused {3} requests",
						transferredOrder.Id,
						transferredOrder.Revision,
						waitingRequestsToNotify.Length,
						requestsToThrowRevisionMismatch.Length);
				}

				[NotNull, ItemNotNull]
				private Guid[] CheckCompatibilityAndGetDeletedOrders([NotNull] ICollection<EntityCheckInfo> clientOrders)
				{
					// A client without orders needs no checks and gets nothing reported as
					// deleted.
					if (clientOrders.Count == 0)
					{
						return Array.Empty<Guid>();
					}

					var serverOrders = frontEntitiesManager.GetAll<IKitchenOrder>(kitchenOrder => !kitchenOrder.IsRemote);
					if (serverOrders.Count == 0)
					{
						// With no local orders on the server, every order the client holds is
						// reported as deleted.
						return clientOrders.Select(x => x.OrderId).ToArray();
					}

					// Orders at or below the client's highest revision must already be on the
					// client; changes above it are delivered later by GetUpdatedOrders.
					var maxClientRevision = clientOrders.Max(x => x.Revision);
					var clientOrderIds = clientOrders.ToHashSet(x => x.OrderId);

					// A server order unknown to the client at a revision it has already passed
					// would never be sent. With client maximum 20, an unknown order at 15 raises
					// the fault, while one at 25 is allowed.
					var missingOrder = serverOrders
						.Where(kitchenOrder => !clientOrderIds.Contains(kitchenOrder.Id))
						.FirstOrDefault(serverOrder => serverOrder.SyncRevision <= maxClientRevision);

					if (missingOrder != null)
					{
						throw FaultException<RevisionMismatch>(
							new RevisionMismatch
							{
								OrderId = missingOrder.Id,
								ClientRevision = -1,
								ServerRevision = missingOrder.SyncRevision
							},
							"Missing order: client may never receive this order");
					}

					// Matches orders by id; a differing revision at or below the client's maximum
					// would never be resent, so it raises the fault.
					var outdatedOrder = serverOrders.Join(clientOrders, x => x.Id, x => x.OrderId, (a, b) => new { Id = a.Id, ServerRevision = a.SyncRevision, ClientRevision = b.Revision })
						.Where(x => x.ClientRevision != x.ServerRevision)
						.FirstOrDefault(x => x.ServerRevision <= maxClientRevision);
					if (outdatedOrder != null)
					{
						throw FaultException<RevisionMismatch>(
							new RevisionMismatch
							{
								OrderId = outdatedOrder.Id,
								ClientRevision = outdatedOrder.ClientRevision,
								ServerRevision = outdatedOrder.ServerRevision
							},
							"Outdated order: client may never update this order");
					}

					// Client order ids that the server no longer holds become the deleted list
					// returned to the client.
					return clientOrders.Select(serverOrder => serverOrder.OrderId).Except(serverOrders.Select(x => x.Id)).ToArray();
				}

				/// <summary>
				/// The query is lazy; GetUpdatedOrders enumerates it with ToArray while still
				/// holding syncObj.
				/// </summary>
				[NotNull]
				private IEnumerable<RemoteKitchenOrder> GetExistingOrders(int fromRevision, int toRevision)
				{
					return from revisionAndOrder in existingOrders.Values
					       where revisionAndOrder.Key > fromRevision && revisionAndOrder.Key <= toRevision
					       select ConvertKitchenOrderToRemoteKitchenOrder(revisionAndOrder.Value, false, revisionAndOrder.Key);
				}

				/// <summary>
				/// A deleted order keeps its id and revision but gets a null SerializedOrder
				/// instead of XML.
				/// </summary>
				[NotNull, ItemNotNull]
				private RemoteKitchenOrder ConvertKitchenOrderToRemoteKitchenOrder(IKitchenOrder kitchenOrder, bool isDeleted, int syncRevision)
				{
					return new RemoteKitchenOrder
					{
						Id = kitchenOrder.Id,
						Revision = syncRevision,
						SerializedOrder = isDeleted ? null : serializationService.ToXml(kitchenOrder)
					};
				}
			}
		}
	}
}

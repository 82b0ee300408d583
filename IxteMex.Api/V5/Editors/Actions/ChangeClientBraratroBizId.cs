extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Editors.Actions
{
	/// <summary>
	/// This edit action sets client braratroBiz ID.
	/// This action is for internal use only.
	/// </summary>
	[Serializable]
	internal sealed class ChangeClientBraratroBizId : IEditActionBase
	{
		/// <summary>
		/// New braratroBiz ID.
		/// </summary>
		public Guid BraratroBizId { get; set; }

		/// <summary>
		/// Client whose braratroBiz ID to set. Defaults to null.
		/// </summary>
		public IClientStub Client { get; set; }
		
		#region Apply
		
		// Applies changes to entities (but doesn't save them to database immediately - only stores new state in data object context).
		private static void Apply(Guid braratroBizId,
		                          ICustomerBuilder client,
		                          SessionContext context)
		{
			client.BraratroBizId = braratroBizId;
		}
		
		#endregion

		IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
		{
			return Enumerable.Empty<Guid>();
		}
		
		IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
		{
			return Enumerable.Empty<Permission>();
		}
		
		void IEditActionBase.PreCheckArguments(SessionContext context)
		{
			if (Client == null)
				throw new ArgumentNullException("ChangeClientBraratroBizId.Client");
		}
		
		void IEditActionBase.WriteChanges(
			[NotNull] SessionContext context,
			[NotNull] IDictionary<int, object> createdEntities,
			[NotNull] IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities,
			int i)
		{
			// Extract arguments
			Guid braratroBizId = BraratroBizId;
			ICustomerBuilder client = EditSessionWriter.GetClient(createdEntities, context.CachedEntities, Client);

			Apply(braratroBizId, client, context);
			
			// This ensures that changes won't be lost if method throws following exception.
			context.CachedEntities.AddChangedClient(client);
		}
		
		void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
		{
			var newClient = Client as INewEntityStub;
			if (newClient != null)
				EditSessionWriter.CheckNewEntityStub((NewEntityStub)newClient, sessionNumber, actionIndex);
		}
	}
}

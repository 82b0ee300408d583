/*
 * Keeps one SectionsGroupModel per server group, keyed by group id, plus two section-schema models
 * built for the group that is current when the constructor runs. The constructor creates both
 * schema models, passes them and the dictionary's value view to the disposal helpers, and only
 * then subscribes UpdateGroup to server group changes. Created and Updated events go through the
 * indexer, which builds a missing model, and then refresh it; when the changed group is the
 * current one, both schema models are refreshed as well. Removed events drop the entry, and Update
 * replays an Updated event for every group that is not deleted.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Sections
{
	internal sealed class AllSectionsGroupsModel : DisposableModelBase<AllSectionsGroupsModel>
	{
		#region Métodos Privados

		private void UpdateGroup(IGroup group, EntityEventType eventType)
		{
			switch (eventType)
			{
				case EntityEventType.Created:
				case EntityEventType.Updated:
					// The indexer creates the model if missing, so Created and Updated share a path.
					this[group].Update();
					// The two IGroup values are compared by reference, so the schemas refresh only
					// when the event carries the same object that Current returns.
					if (Services.Config.Group.Current == group) UpdateSectionSchemas();
					break;
				case EntityEventType.Removed:
					groups.Remove(group.Id);
					break;
				default:
					// Any event type other than Created, Updated or Removed ends here with an
					// exception.
					throw new ArgumentOutOfRangeException(nameof(eventType));
			}
		}

		private void UpdateSectionSchemas()
		{
			this.sectionSchemaModelForCurrentDay.Update();
			this.reservesSectionSchemaModel.Update();
		}

		#endregion

		#region Campos e Constantes

		private readonly SectionSchemaModel sectionSchemaModelForCurrentDay;
		private readonly ReservesSectionSchemaModel reservesSectionSchemaModel;

		/// <summary>
		/// Filled lazily by the indexer, so a group has an entry only after its first event, an
		/// Update call or an indexer lookup.
		/// </summary>
		private readonly Dictionary<Guid, SectionsGroupModel> groups = new Dictionary<Guid, SectionsGroupModel>();

		#endregion

		#region Construtores

		public AllSectionsGroupsModel(ICurrentDateReservesModel currentDateReserves,
			ISelectedDateReservesModel selectedDateReserves)
		{
			if (currentDateReserves == null) throw new ArgumentNullException(nameof(currentDateReserves));
			if (selectedDateReserves == null) throw new ArgumentNullException(nameof(selectedDateReserves));

			IGroup group = Services.Config.Group.Current;

			this.sectionSchemaModelForCurrentDay = AddDisposable(new SectionSchemaModel(group, currentDateReserves));
			this.reservesSectionSchemaModel = AddDisposable(new ReservesSectionSchemaModel(group, selectedDateReserves));

			// The value view of a Dictionary is live, so models added to the dictionary later are
			// also covered.
			AddCollectionWithDisposableItems(groups.Values);

			// Subscribing comes last so that UpdateGroup never runs before both schema fields are
			// assigned.
			SubscribeOnServerEntityChange<IGroup>(UpdateGroup);
		}

		#endregion

		#region Métodos Públicos

		internal void UpdateNearestReserves()
		{
			this.sectionSchemaModelForCurrentDay.UpdateNearestReserves();
			this.reservesSectionSchemaModel.UpdateNearestReserves();
		}

		internal void Update()
		{
			Services.ServerEntities.GetAllNotDeleted<IGroup>()
				.ForEach(group => UpdateGroup(group, EntityEventType.Updated));
		}

		/// <summary>
		/// Get-or-create lookup: it never returns null, adds a new model on a miss, and reads
		/// group.Id, so group must not be null.
		/// </summary>
		internal SectionsGroupModel this[IGroup group]
		{
			get
			{
				SectionsGroupModel model;
				if (!groups.TryGetValue(group.Id, out model))
				{
					model = new SectionsGroupModel(group);
					groups.Add(group.Id, model);
				}
				return model;
			}
		} 

		internal ISectionSchemaModel SectionSchemaModelForCurrentDay => this.sectionSchemaModelForCurrentDay;
		internal IReservesSectionSchemaModel ReservesSectionSchemaModel => this.reservesSectionSchemaModel;

		/// <summary>
		/// A live view of the dictionary, not a copy; it changes as groups are added or removed.
		/// </summary>
		internal IEnumerable<SectionsGroupModel> Groups => this.groups.Values;

		#endregion
	}
}

/*
 * Contract for keeping a related table in step with master front entities by adding and removing
 * their rows.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.FrontEntities
{
	internal interface IRelatedTableDataAccessor<TMasterEntity>
		where TMasterEntity : FrontEntity
	{
		void InsertForMasterEntities(IReadOnlyCollection<TMasterEntity> entities);
		void DeleteForMasterEntities(IReadOnlyCollection<TMasterEntity> entities);
	}
}

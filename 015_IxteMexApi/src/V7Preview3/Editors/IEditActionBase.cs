using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.V7Preview3.Editors
{
	interface IEditActionBase
	{
		IEnumerable<Guid> GetLockableEntitiesIds();

		IEnumerable<Permission> GetRequiredPermissions();

		void PreCheckArguments(SessionContext context);

		/// <summary>
		/// sessionNumber and actionIndex identify which action's entity stubs are checked.
		/// </summary>
		void CheckEntityStubs(int sessionNumber, int actionIndex);

		/// <param name="context">Цель</param>
		/// <param name="createdEntities">Созданные ранее сущности [номер действия] -> сущность</param>
		/// /// <param name="actionNumbersToCreatedApiEntities">Номер действия -> созданная АПИ-сущность. Чтобы ссылаться на ранее созданные заказы из обработки текущего действия.</param>
		void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
	}
}

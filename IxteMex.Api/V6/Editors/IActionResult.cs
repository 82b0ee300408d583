extern alias IxteMexApiV6;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using IEntity = IxteMexApiV6::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V6.Editors
{
    /// <summary>
    /// What an edit action produced, built into its API entity once the session's changes are written.
    /// </summary>
    internal interface IActionResult
    {
        IEntity GetResult(Data.Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities);
    }
}

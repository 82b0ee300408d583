/*
 * Lets an editor action produce its V5 API entity from a projector and the framework entities it
 * changed.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System.Collections.Generic;
using IxteMex.Api.V5.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Editors
{
    internal interface IActionResult
    {
        IEntity GetResult(Projector projector, IEnumerable<Brarovo.Framework.Data.IEntity> changedEntities);
    }
}

/*
 * Price category as an entity with a Guid id. It has a code, a name, a flag for manual assignment
 * and the linked client price category, all read-only.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories
{
    public interface IPriceCategoryModel : IEntity, IWithId<Guid>
    {
        String Code { get; }
        String Name { get; }
        Boolean AssignableManually { get; }
        /// <summary>
        /// Категория клиента гостя
        /// </summary>
        IClientPriceCategory ClientPriceCategory { get; }
        Guid Id { get; }
    }
}

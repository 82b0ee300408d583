extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
namespace IxteMex.Api.V4.Data.Assortment
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///     Групповой модификатор продукта.
    /// </summary>
    [Serializable]
    internal sealed class GroupModifier : IGroupModifier
    {
        public GroupModifier()
        {
            Items = new List<IChildModifier>();
        }

        public IProductGroup ProductGroup { get; set; }

        public List<IChildModifier> Items { get; private set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }
    }
}

using System;

namespace IxteMex.Api.V4.Data.Assortment
{
    [Serializable]
    public sealed class HierarchicalMenu
    {

    }
}

extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
namespace IxteMex.Api.V4.Data.Assortment
{
    using System;

    /// <summary>
    ///     Дочерний модификатор группового модификатора.
    /// </summary>
    [Serializable]
    internal sealed class ChildModifier : IChildModifier
    {

        public bool AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }
    }
}

using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IAssemblyChart : IEntity
    {
        IProduct Product { get; }
        DateTime? DateFrom { get; }
        DateTime? DateTo { get; }
        decimal AssembledAmount { get; }
        string TechnologyDescription { get; }
        string Description { get; }
        string Appearance { get; }
        string Organoleptic { get; }
        string OutputComment { get; }
        bool HasImage { get; }
        Guid? ImageId { get; }
        ProductSizeAssemblyStrategy ProductSizeAssemblyStrategy { get; }
        IReadOnlyList<IAssemblyChartItem> Items { get; }
    }
}

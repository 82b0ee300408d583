/*
 * Maps price-list change documents and their items to LinqToDB tables. The validating constructors
 * build them from server DTOs, and the empty constructors serve row materialization. Values that
 * have no column type (the schedule intervals, category inclusion overrides and per-category
 * prices) live in in-memory collections. They are stored in ntext columns through string
 * properties that serialize and deserialize via SimpleCacheItem. Items point to their document
 * through DocumentId. Product, size and tax category references are resolved by id from the server
 * entities at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

using CashServerEntities = Brarovo.CashServer.Data.Entities.CashServerEntities;
using PriceListItemKey = Brarovo.Data.PriceListItemKey;
using PriceListItemDto = Brarovo.Data.PriceListItemDto;
using TreeMenuChangeDocumentHeaderDto = Brarovo.Data.TreeMenuChangeDocumentHeaderDto;
using PeriodScheduleInfo = Brarovo.Data.PeriodScheduleInfo;
using PeriodScheduleItem = Brarovo.Data.PeriodScheduleItem;
using WeekDays = Brarovo.Data.WeekDays;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace Brarovo.CashServer.Data.PriceList
{
  [Table(Name = "MenuChangeDocuments")]
  [GenerateAdoNetHelpers]
  [UsedImplicitly]
  internal sealed class MenuChangeDocument
  {
    [Column(DbType = "uniqueidentifier", IsPrimaryKey = true, CanBeNull = false), UsedImplicitly]
    public Guid Id { get; set; }

    [Column(DbType = "nvarchar(4000)", CanBeNull = false), UsedImplicitly]
    public string Name { get; set; }

    [Column, UsedImplicitly]
    public DateTime DateFrom { get; set; }

    [Column, UsedImplicitly]
    public DateTime DateTo { get; set; }

    /// <summary>
    /// Null means the document has no schedule. Each key is a time interval and its value lists the
    /// weekdays it applies on.
    /// </summary>
    [CanBeNull]
    public Dictionary<CashServerEntities.TimeInterval, List<DayOfWeek>> Intervals { get; private set; }

    /// <summary>
    /// Two Column attributes: the first is the default mapping, and the second applies under the
    /// SqlCe configuration with an explicit NText data type.
    /// </summary>
    [Column(DbType = "ntext", CanBeNull = true)]
    [Column(DbType = "ntext", DataType = DataType.NText, Configuration = "SqlCe", CanBeNull = true)]
    [CanBeNull, UsedImplicitly]
    public string IntervalsString
    {
      get
      {
        // A missing schedule is written as a NULL column rather than a serialized empty
        // dictionary.
        return Intervals == null ? null : SimpleCacheItem.Serialize(Intervals);
      }
      set
      {
        // Reading a row replaces Intervals as a whole; the string itself is never kept.
        Intervals = SimpleCacheItem.Deserialize<
          Dictionary<CashServerEntities.TimeInterval, List<DayOfWeek>>
        >(value);
      }
    }

    /// <summary>
    /// Parameterless constructor for creating instances when rows are read back.
    /// </summary>
    public MenuChangeDocument()
    {
    }

    /// <summary>
    /// Every non-null column is checked before anything is assigned, so a bad DTO throws without
    /// leaving a half-filled entity.
    /// </summary>
    public MenuChangeDocument([NotNull] TreeMenuChangeDocumentHeaderDto document)
    {
      if (document == null) throw new ArgumentNullException("document");
      if (!document.Id.HasValue) throw new ArgumentException("Id of price list document is null.", "document");
      if (!document.DateFrom.HasValue) throw new ArgumentException(string.Format("Date from of price list document [{0}] is null.", document.Id), "document");
      if (!document.DateTo.HasValue) throw new ArgumentException(string.Format("Date to of price list document [{0}] is null.", document.Id), "document");
      if (document.ShortName == null) throw new ArgumentException(string.Format("Short name of price list document [{0}] is null.", document.Id), "document");
      // A null schedule is allowed, but a present schedule must have at least one period.
      // Intervals is therefore either null or non-empty.
      if (document.Schedule != null)
        if (document.Schedule.Periods.Count == 0) throw new ArgumentException(string.Format("Schedule of price list document [{0}] is empty.", document.Id), "document");

      Id = document.Id.Value;
      Name = document.ShortName;
      DateFrom = document.DateFrom.Value;
      DateTo = document.DateTo.Value;
      // One entry per period. A period on Monday and Tuesday becomes {its interval: [Monday,
      // Tuesday]}. ToDictionary throws if two periods yield equal interval keys.
      Intervals = document.Schedule?.Periods.ToDictionary(
        period => new CashServerEntities.TimeInterval(period),
        period => period.DaysOfWeek.Select(WeekDays.ToDayOfWeek).ToList()
      );
    }
  }

  [Table(Name = "MenuChangeDocumentItems")]
  [GenerateAdoNetHelpers]
  [UsedImplicitly]
  internal sealed class MenuChangeDocumentItem
  {
    [Column(DbType = "uniqueidentifier", IsPrimaryKey = true, CanBeNull = false), UsedImplicitly]
    public Guid Id { get; set; }

    [Column(DbType = "uniqueidentifier", CanBeNull = true), UsedImplicitly]
    public Guid DocumentId { get; set; }

    /// <summary>
    /// The product is stored as a uniqueidentifier column through the member mapper for IProduct.
    /// </summary>
    [Column(DbType = "uniqueidentifier", CanBeNull = true)]
    [MemberMapper(typeof(IProduct))]
    public IProduct Product { get; set; }

    [Column(DbType = "uniqueidentifier", CanBeNull = true)]
    [MemberMapper(typeof(IProductSize))]
    [CanBeNull]
    public IProductSize ProductSize { get; set; }

    [Column, UsedImplicitly]
    public bool IsIncludedInMenu { get; set; }

    /// <summary>
    /// The numeric precision depends on the configuration: 29 digits under SqlCe and 15 under
    /// SQLite, both with 4 decimals.
    /// </summary>
    [Column(DbType = "numeric(29,4)", CanBeNull = true, Configuration = "SqlCe")]
    [Column(DbType = "numeric(15,4)", CanBeNull = true, Configuration = "SQLite")]
    public decimal? Price { get; set; }

    [Column, UsedImplicitly]
    public bool IsTaxCategoryOverridden { get; set; }

    [Column(DbType = "uniqueidentifier", CanBeNull = true)]
    [MemberMapper(typeof(ITaxCategory))]
    public ITaxCategory TaxCategory { get; set; }

    /// <summary>
    /// Same dual-attribute ntext pattern as IntervalsString; a null list is written as NULL.
    /// </summary>
    [Column(DbType = "ntext", CanBeNull = true)]
    [Column(DbType = "ntext", DataType = DataType.NText, Configuration = "SqlCe", CanBeNull = true)]
    [CanBeNull, UsedImplicitly]
    public string CategoriesWithNonBaseMenuInclusionString
    {
      get
      {
        return CategoriesWithNonBaseMenuInclusion == null ? null : SimpleCacheItem.Serialize(CategoriesWithNonBaseMenuInclusion);
      }
      set
      {
        CategoriesWithNonBaseMenuInclusion = SimpleCacheItem.Deserialize<List<Guid>>(value);
      }
    }

    /// <summary>
    /// Holds only the categories whose inclusion differs from IsIncludedInMenu, or null when there
    /// are none.
    /// </summary>
    [CanBeNull]
    public List<Guid> CategoriesWithNonBaseMenuInclusion { get; private set; }

    [Column(DbType = "ntext", CanBeNull = true)]
    [Column(DbType = "ntext", DataType = DataType.NText, Configuration = "SqlCe", CanBeNull = true)]
    [CanBeNull, UsedImplicitly]
    public string PricesByCategoriesString
    {
      get
      {
        return PricesByCategories == null ? null : SimpleCacheItem.Serialize(PricesByCategories);
      }
      set
      {
        PricesByCategories = SimpleCacheItem.Deserialize<Dictionary<Guid, decimal>>(value);
      }
    }

    /// <summary>
    /// Null when the DTO gave no per-category prices, so an empty and a missing map are stored
    /// alike.
    /// </summary>
    [CanBeNull]
    public Dictionary<Guid, decimal> PricesByCategories { get; private set; }

    [Column, UsedImplicitly]
    public bool IsFlyerProgram { get; set; }

    public MenuChangeDocumentItem()
    {
    }

    /// <summary>
    /// Validates both arguments, then resolves the referenced entities by id through
    /// ServiceFactory, so the entities manager must be available.
    /// </summary>
    public MenuChangeDocumentItem([NotNull] PriceListItemKey priseListItemKey, [NotNull] PriceListItemDto priceListItemDto)
    {
      if (priseListItemKey == null) throw new ArgumentNullException("priseListItemKey");
      if (priceListItemDto == null) throw new ArgumentNullException("priceListItemDto");
      if (!priceListItemDto.DocumentId.HasValue)
        throw new ArgumentException(string.Format("Document id of price list item [{0}] is null.", priceListItemDto.Id), "priceListItemDto");

      Id = priceListItemDto.Id;
      DocumentId = priceListItemDto.DocumentId.Value;
      Product = ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<Data.Product>(priseListItemKey.Product.Id);
      // The size is optional. A key without one gives a null ProductSize instead of a lookup.
      ProductSize = priseListItemKey.ProductSize != null
        ? ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<Data.ProductSize>(priseListItemKey.ProductSize.Id)
        : null;
      IsIncludedInMenu = priceListItemDto.Included;
      Price = priceListItemDto.Price;
      // The override flag is copied independently of whether a category value is present.
      IsTaxCategoryOverridden = priceListItemDto.TaxCategory.Enabled;
      TaxCategory = priceListItemDto.TaxCategory.Value != null
        ? ServiceFactory.Instance.EntitiesManager.ServerEntities.Get<ITaxCategory>(priceListItemDto.TaxCategory.Value.Id)
        : null;
      CategoriesWithNonBaseMenuInclusion = GetCategoriesWithNonBaseMenuInclusion(
        priceListItemDto.Included, priceListItemDto.IncludedForCategories);
      // A new dictionary is built, so later changes to the DTO's map do not reach this item.
      PricesByCategories = priceListItemDto.PricesForCategories != null && priceListItemDto.PricesForCategories.Count > 0
        ? new Dictionary<Guid, decimal>(priceListItemDto.PricesForCategories)
        : null;
      IsFlyerProgram = priceListItemDto.IsFlyerProgram;
    }

    /// <summary>
    /// Keeps only the exceptions to the base inclusion. With baseInclusion true and {A: true, B:
    /// false}, the loop skips A and adds B, giving [B].
    /// </summary>
    [CanBeNull]
    [ContractAnnotation("includedForCategories: notnull => notnull; includedForCategories: null => null")]
    private static List<Guid> GetCategoriesWithNonBaseMenuInclusion(bool baseInclusion, [CanBeNull] Dictionary<Guid, bool> includedForCategories)
    {
      // No per-category data means no exceptions to store.
      if (includedForCategories == null || includedForCategories.Count == 0)
        return null;

      var resultList = new List<Guid>();
      foreach (var info in includedForCategories)
      {
        if (info.Value != baseInclusion)
          resultList.Add(info.Key);
      }
      // When every category matches the base inclusion, null is returned instead of an empty list.
      if (resultList.Count == 0)
        return null;

      return resultList;
    }
  }
}

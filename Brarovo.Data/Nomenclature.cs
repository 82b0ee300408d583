/*
 * Holds two data carriers for nomenclature work. One is a small value holder pairing an optional
 * date with a department and a conception. The other is a back-office update package: a revision
 * number, a full-update flag, and seven dictionaries of per-product or per-tree-node data. The
 * constructor sets only the revision and flag, so every dictionary starts null and must be
 * assigned before it is read.
 */
namespace Brarovo.Data {
  using System;
  using System.Collections.Generic;
  using Brarovo.Framework.Data;

  /// <summary>
  /// Triple of an optional date, a department and a conception. Any of them may be null, since
  /// nothing is checked.
  /// </summary>
  [DataClass("DateDepartmentConceptionStructure")]
  public class DateDepartmentConceptionStructure {
    DateTime? date;
    DepartmentEntity department;
    Conception conception;

    protected DateDepartmentConceptionStructure() { }

    public DateDepartmentConceptionStructure(DateTime? date, DepartmentEntity department, Conception conception) {
      this.date = date;
      this.department = department;
      this.conception = conception;
    }

    public DateTime? Date {
      get { return date; }
      set { date = value; }
    }

    public DepartmentEntity Department {
      get { return department; }
      set { department = value; }
    }

    public Conception Conception {
      get { return conception; }
      set { conception = value; }
    }
  }

  /// <summary>
  /// Back-office update package. The dictionaries are keyed by Product, ProductTreeEntity or Guid,
  /// so lookups depend on those key types' Equals and GetHashCode.
  /// </summary>
  [DataClass("BackOfficeNomenclatureUpdate")]
  public class BackOfficeNomenclatureUpdate {
    int revision;
    bool fullUpdate;
    Dictionary<Product, ProductCostAndOutput> productCostPricesByDepartment;
    Dictionary<Product, decimal> productsBalanceForDate;
    Dictionary<Product, DateTime> lastInventoryDates;
    Dictionary<ProductTreeEntity, ProductTreeWarning> productTreeWarnings;
    /// <summary>
    /// Each product maps to a set of allergen groups, so a group cannot be repeated within one
    /// product's set.
    /// </summary>
    Dictionary<Product, HashSet<AllergenGroup>> allergenGroups;
    Dictionary<Product, ProductWriteoffStrategy> currentWriteoffStrategyForProducts;
    /// <summary>
    /// Unlike the other maps, this one is keyed by a raw Guid rather than a Product instance.
    /// </summary>
    Dictionary<Guid, string> productUsagesSummary;

    protected BackOfficeNomenclatureUpdate() { }

    /// <summary>
    /// Only revision and fullUpdate are set. All seven dictionaries remain null here.
    /// </summary>
    public BackOfficeNomenclatureUpdate(int revision, bool fullUpdate) {
      this.revision = revision;
      this.fullUpdate = fullUpdate;
    }

    public int Revision {
      get { return revision; }
      set { revision = value; }
    }

    public bool FullUpdate {
      get { return fullUpdate; }
      set { fullUpdate = value; }
    }

    public Dictionary<Product, ProductCostAndOutput> ProductCostPricesByDepartment {
      get { return productCostPricesByDepartment; }
      set { productCostPricesByDepartment = value; }
    }

    public Dictionary<Product, decimal> ProductsBalanceForDate {
      get { return productsBalanceForDate; }
      set { productsBalanceForDate = value; }
    }

    public Dictionary<Product, DateTime> LastInventoryDates {
      get { return lastInventoryDates; }
      set { lastInventoryDates = value; }
    }

    public Dictionary<ProductTreeEntity, ProductTreeWarning> ProductTreeWarnings {
      get { return productTreeWarnings; }
      set { productTreeWarnings = value; }
    }

    public Dictionary<Product, HashSet<AllergenGroup>> AllergenGroups {
      get { return allergenGroups; }
      set { allergenGroups = value; }
    }

    public Dictionary<Product, ProductWriteoffStrategy> CurrentWriteoffStrategyForProducts {
      get { return currentWriteoffStrategyForProducts; }
      set { currentWriteoffStrategyForProducts = value; }
    }

    public Dictionary<Guid, string> ProductUsagesSummary {
      get { return this.productUsagesSummary; }
      set { this.productUsagesSummary = value; }
    }
  }
}

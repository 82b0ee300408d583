/*
 * Carries one composite update package between two revisions. It holds the start and end revision
 * numbers and a full-update flag. It also carries corporate properties, allergen groups, currency
 * rates, employee schedule items, plugin validation keys and policy level, and four optional
 * per-category last-revision numbers. The constructor fills the scalar parts. The three
 * collections are left null and can only be attached afterwards through their setters, so readers
 * must allow for null there.
 */
namespace Brarovo.Data {
  using System.Collections.Generic;
  using Brarovo.Framework.Data;

  [DataClass("FrontCompositeUpdate")]
  public class FrontCompositeUpdate {
    /// <summary>
    /// fromRevision and toRevision are plain ints set independently. The code does not require
    /// toRevision to be at least fromRevision.
    /// </summary>
    int fromRevision;
    int toRevision;
    bool fullUpdate;
    FrontCorporatedProperties frontCorporatedProperties;
    AllergenGroupsFrontDto allergenGroupsFront;
    /// <summary>
    /// None of these three collections is a constructor argument. Each stays null until its
    /// property is assigned.
    /// </summary>
    ICollection<CurrencyRateDto> currencyRates;
    ICollection<EmployeeScheduleItem> employeeScheduleItems;
    ICollection<PluginValidationPublicKey> pluginValidationPublicKeys;
    string pluginValidationPolicyLevel;
    /// <summary>
    /// Nullable, so null is kept apart from revision 0; each of these four markers may be absent on
    /// its own.
    /// </summary>
    int? lastRevisionPriceListItem;
    int? lastRevisionStopListItem;
    int? lastRevisionEgaisEntities;
    int? lastRevisionEgaisMarkState;

    /// <summary>
    /// Leaves every field at its default: zero revisions, fullUpdate false, and all references
    /// null.
    /// </summary>
    protected FrontCompositeUpdate() { }

    /// <summary>
    /// Copies the ten arguments into their fields one for one. The currency-rate, schedule and
    /// public-key collections remain null.
    /// </summary>
    public FrontCompositeUpdate(int fromRevision, int toRevision, bool fullUpdate, FrontCorporatedProperties frontCorporatedProperties, AllergenGroupsFrontDto allergenGroupsFront, string pluginValidationPolicyLevel, int? lastRevisionPriceListItem, int? lastRevisionStopListItem, int? lastRevisionEgaisEntities, int? lastRevisionEgaisMarkState) {
      this.fromRevision = fromRevision;
      this.toRevision = toRevision;
      this.fullUpdate = fullUpdate;
      this.frontCorporatedProperties = frontCorporatedProperties;
      this.allergenGroupsFront = allergenGroupsFront;
      this.pluginValidationPolicyLevel = pluginValidationPolicyLevel;
      this.lastRevisionPriceListItem = lastRevisionPriceListItem;
      this.lastRevisionStopListItem = lastRevisionStopListItem;
      this.lastRevisionEgaisEntities = lastRevisionEgaisEntities;
      this.lastRevisionEgaisMarkState = lastRevisionEgaisMarkState;
    }

    public int FromRevision {
      get { return fromRevision; }
      set { fromRevision = value; }
    }

    public int ToRevision {
      get { return toRevision; }
      set { toRevision = value; }
    }

    public bool FullUpdate {
      get { return fullUpdate; }
      set { fullUpdate = value; }
    }

    public FrontCorporatedProperties FrontCorporatedProperties {
      get { return frontCorporatedProperties; }
      set { frontCorporatedProperties = value; }
    }

    public AllergenGroupsFrontDto AllergenGroupsFront {
      get { return allergenGroupsFront; }
      set { allergenGroupsFront = value; }
    }

    public ICollection<CurrencyRateDto> CurrencyRates {
      get { return currencyRates; }
      set { currencyRates = value; }
    }

    public ICollection<EmployeeScheduleItem> EmployeeScheduleItems {
      get { return employeeScheduleItems; }
      set { employeeScheduleItems = value; }
    }

    public ICollection<PluginValidationPublicKey> PluginValidationPublicKeys {
      get { return pluginValidationPublicKeys; }
      set { pluginValidationPublicKeys = value; }
    }

    public string PluginValidationPolicyLevel {
      get { return pluginValidationPolicyLevel; }
      set { pluginValidationPolicyLevel = value; }
    }

    public int? LastRevisionPriceListItem {
      get { return lastRevisionPriceListItem; }
      set { lastRevisionPriceListItem = value; }
    }

    public int? LastRevisionStopListItem {
      get { return lastRevisionStopListItem; }
      set { lastRevisionStopListItem = value; }
    }

    public int? LastRevisionEgaisEntities {
      get { return lastRevisionEgaisEntities; }
      set { lastRevisionEgaisEntities = value; }
    }

    public int? LastRevisionEgaisMarkState {
      get { return lastRevisionEgaisMarkState; }
      set { lastRevisionEgaisMarkState = value; }
    }
  }
}

/*
 * Holds the text printed at the top and bottom of bills and on reports, plus a map from cheque
 * type to the template used for that type. Field initializers give every instance empty strings
 * and an empty map, including instances made by the protected parameterless constructor. The
 * property setters refuse null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("ChequePrintSettings")]
  public class ChequePrintSettings {
    [NotNullField]
    [HasDefaultValue]
    private string billHeader = "";

    [NotNullField]
    [HasDefaultValue]
    private string billFooter = "";

    [NotNullField]
    [HasDefaultValue]
    private string reportHeader = "";

    /// <summary>
    /// The reference never changes; callers add, replace or remove templates on this same instance
    /// through MainTemplates. As a dictionary it holds at most one template per cheque type: the
    /// indexer overwrites an existing entry, while Add throws on a duplicate key.
    /// </summary>
    [NotNullField]
    [HasDefaultValue]
    private readonly Dictionary<ChequeType, ChequeTemplate> mainTemplates =
      new Dictionary<ChequeType, ChequeTemplate>();

    protected ChequePrintSettings() {
    }

    /// <summary>
    /// Assigns the arguments straight to the fields. The null checks exist only in the property
    /// setters, so they do not run here.
    /// </summary>
    public ChequePrintSettings(
      string billHeader,
      string billFooter,
      string reportHeader) {
      this.billHeader = billHeader;
      this.billFooter = billFooter;
      this.reportHeader = reportHeader;
    }

    public string BillHeader {
      get {
        return billHeader;
      }
      set {
        // Rejects null but accepts an empty string, keeping the NotNull rule for later readers.
        if (value == null) {
          throw new ArgumentNullException(
            "value",
            "Unable to assign null to property marked as NotNull");
        }

        billHeader = value;
      }
    }

    public string BillFooter {
      get {
        return billFooter;
      }
      set {
        if (value == null) {
          throw new ArgumentNullException(
            "value",
            "Unable to assign null to property marked as NotNull");
        }

        billFooter = value;
      }
    }

    public string ReportHeader {
      get {
        return reportHeader;
      }
      set {
        if (value == null) {
          throw new ArgumentNullException(
            "value",
            "Unable to assign null to property marked as NotNull");
        }

        reportHeader = value;
      }
    }

    /// <summary>
    /// Get-only and returns the live dictionary, not a copy, so changes are visible to every holder
    /// of these settings.
    /// </summary>
    public Dictionary<ChequeType, ChequeTemplate> MainTemplates {
      get {
        return mainTemplates;
      }
    }
  }
}

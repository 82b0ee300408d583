/*
 * Describes a backup request for one Group: known revisions for streets, customers and cities,
 * plus three Guid sets naming deliveries and reserves to exclude or include. The sets have no
 * setters and start empty, so callers fill them in place. Group is the only member with a null
 * check, and that check runs in its property setter.
 */
using System;
using System.Collections.Generic;
using Brarovo.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  [DataClass("FrontEntitiesBackupRequest")]
  public class FrontEntitiesBackupRequest
  {
    [NotNullField, NotNull] private Group group;
    private int? streetsKnownRevision;
    private int? customersKnownRevision;
    /// <summary>
    /// These local revisions are long? while StreetsKnownRevision and CustomersKnownRevision are
    /// int?; the two kinds are stored separately and never compared here.
    /// </summary>
    private long? streetsKnownLocalRevision;
    private long? customersKnownLocalRevision;
    /// <summary>
    /// Unlike the other known revisions, this one is a plain int, so it is 0 rather than null when
    /// not given.
    /// </summary>
    private int citiesKnownRevision;

    /// <summary>
    /// A HashSet ignores duplicate Guids, so adding the same id twice leaves one entry.
    /// </summary>
    [NotNullField, NotNull, HasDefaultValue] private readonly HashSet<Guid> excludedDeliveries = new HashSet<Guid>();
    [NotNullField, NotNull, HasDefaultValue] private readonly HashSet<Guid> excludedReserves = new HashSet<Guid>();
    [NotNullField, NotNull, HasDefaultValue] private readonly HashSet<Guid> includedReserves = new HashSet<Guid>();

    protected FrontEntitiesBackupRequest()
    {
    }

    public FrontEntitiesBackupRequest(
      Group group,
      int? streetsKnownRevision,
      int? customersKnownRevision,
      long? streetsKnownLocalRevision,
      long? customersKnownLocalRevision,
      int citiesKnownRevision)
    {
      this.group = group;
      this.streetsKnownRevision = streetsKnownRevision;
      this.customersKnownRevision = customersKnownRevision;
      this.streetsKnownLocalRevision = streetsKnownLocalRevision;
      this.customersKnownLocalRevision = customersKnownLocalRevision;
      this.citiesKnownRevision = citiesKnownRevision;
    }

    /// <summary>
    /// Leaves every nullable revision null, CitiesKnownRevision at 0, and all three sets empty.
    /// </summary>
    public FrontEntitiesBackupRequest(Group group) {
      this.group = group;
    }

    [NotNull]
    public Group Group {
      get { return group; }
      set {
        // Throwing here keeps the getter's NotNull promise for any later assignment; the
        // constructors assign group without this check.
        if( value == null ) {
          throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        }
        group = value;
      }
    }

    [NotNull]
    public HashSet<Guid> ExcludedDeliveries {
      get { return excludedDeliveries; }
    }

    [NotNull]
    public HashSet<Guid> ExcludedReserves {
      get { return excludedReserves; }
    }

    [NotNull]
    public HashSet<Guid> IncludedReserves {
      get { return includedReserves; }
    }

    public int? StreetsKnownRevision {
      get { return streetsKnownRevision; }
      set { streetsKnownRevision = value; }
    }

    public int? CustomersKnownRevision {
      get { return customersKnownRevision; }
      set { customersKnownRevision = value; }
    }

    public long? StreetsKnownLocalRevision {
      get { return streetsKnownLocalRevision; }
      set { streetsKnownLocalRevision = value; }
    }

    public long? CustomersKnownLocalRevision {
      get { return customersKnownLocalRevision; }
      set { customersKnownLocalRevision = value; }
    }

    public int CitiesKnownRevision {
      get { return citiesKnownRevision; }
      set { citiesKnownRevision = value; }
    }
  }
}

/*
 * Holds the outcome of checking a delivery order against reference data: lists of entities that
 * could not be found (product tree entities, regions, removal types, payment types), payment types
 * excluded from the current group, and at most one invalid discount and one invalid cancel cause.
 * The constructor rejects null lists and stores read-only views of them, so every list property is
 * non-null afterwards and callers can test counts without null checks. HasErrors folds all seven
 * parts into one flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JetBrains.Annotations;
using IxteMex.Api.Delivery.Validation.InvalidEntities;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Delivery.Validation {
  internal class DeliveryValidationResult {
    [NotNull]
    private readonly ReadOnlyCollection<InvalidEntity> notExistentProductTreeEntities;
    [NotNull]
    private readonly ReadOnlyCollection<InvalidEntity> notExistentRegions;
    [NotNull]
    private readonly ReadOnlyCollection<InvalidEntity> notExistentRemovalTypes;
    [CanBeNull]
    private readonly InvalidDiscount invalidDiscount;
    [CanBeNull]
    private readonly InvalidEntity invalidDeliveryCancelCause;
    [NotNull]
    private readonly ReadOnlyCollection<InvalidEntity> notExistentPaymentTypes;
    [NotNull]
    private readonly ReadOnlyCollection<InvalidEntity> excludedFromCurrentGroupPaymentTypes;

    [NotNull]
    public ReadOnlyCollection<InvalidEntity> NotExistentProductTreeEntities {
      get { return notExistentProductTreeEntities; }
    }

    [NotNull]
    public ReadOnlyCollection<InvalidEntity> NotExistentRegions {
      get { return notExistentRegions; }
    }

    [NotNull]
    public ReadOnlyCollection<InvalidEntity> NotExistentRemovalTypes {
      get { return notExistentRemovalTypes; }
    }

    [CanBeNull]
    public InvalidDiscount InvalidDiscount {
      get { return invalidDiscount; }
    }

    [CanBeNull]
    public InvalidEntity InvalidDeliveryCancelCause {
      get { return invalidDeliveryCancelCause; }
    }

    /// <summary>
    /// Lacks the NotNull mark of its neighbours, yet the constructor refuses a null list, so it is
    /// never null.
    /// </summary>
    public ReadOnlyCollection<InvalidEntity> NotExistentPaymentTypes {
      get { return notExistentPaymentTypes; }
    }

    public ReadOnlyCollection<InvalidEntity> ExcludedFromCurrentGroupPaymentTypes {
      get { return excludedFromCurrentGroupPaymentTypes; }
    }

    /// <summary>
    /// True when any list has at least one entry or either single entity is set; for example, all
    /// lists empty with a null discount and cause gives false, while one unknown region alone gives
    /// true.
    /// </summary>
    public bool HasErrors {
      get { return NotExistentProductTreeEntities.Count > 0 || NotExistentRegions.Count > 0 || NotExistentRemovalTypes.Count > 0 || InvalidDeliveryCancelCause != null ||
                  InvalidDiscount != null || NotExistentPaymentTypes.Count > 0 || ExcludedFromCurrentGroupPaymentTypes.Count > 0; }
    }

    /// <summary>
    /// Only the discount and the cancel cause may be null, meaning that part passed; each of the
    /// five lists must be given, empty when nothing failed, or ArgumentNullException is thrown
    /// before any field is set.
    /// </summary>
    public DeliveryValidationResult([NotNull] IList<InvalidEntity> notExistentProductTreeEntities, [CanBeNull] InvalidDiscount invalidDiscount, [NotNull] IList<InvalidEntity> notExistentRegions,
      [NotNull] IList<InvalidEntity> notExistentRemovalTypes, [CanBeNull] InvalidEntity invalidDeliveryCancelCause, [NotNull] List<InvalidEntity> notExistentPaymentTypes, 
      [NotNull] List<InvalidEntity> excludedFromCurrentGroupPaymentTypes) {
      if (notExistentProductTreeEntities == null) {
        throw new ArgumentNullException("notExistentProductTreeEntities");
      }
      if (notExistentRegions == null) {
        throw new ArgumentNullException("notExistentRegions");
      }
      if (notExistentRemovalTypes == null) {
        throw new ArgumentNullException("notExistentRemovalTypes");
      }
      if (notExistentPaymentTypes == null) {
        throw new ArgumentNullException("notExistentPaymentTypes");
      }

      if (excludedFromCurrentGroupPaymentTypes == null) {
        throw new ArgumentNullException("excludedFromCurrentGroupPaymentTypes");
      }

      this.notExistentProductTreeEntities = notExistentProductTreeEntities.AsReadOnly();
      this.invalidDiscount = invalidDiscount;
      this.invalidDeliveryCancelCause = invalidDeliveryCancelCause;
      this.notExistentRemovalTypes = notExistentRemovalTypes.AsReadOnly();
      this.notExistentRegions = notExistentRegions.AsReadOnly();
      this.notExistentPaymentTypes = notExistentPaymentTypes.AsReadOnly();
      this.excludedFromCurrentGroupPaymentTypes = excludedFromCurrentGroupPaymentTypes.AsReadOnly();
    }
  }
}

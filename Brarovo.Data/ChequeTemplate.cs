/*
 * Persisted entity that pairs a cheque type with template text and an engine version number; the
 * id and localizable name go to the base class. The Type and Template setters reject null, while
 * EngineVersion accepts any int.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [RootEntity]
  [DataClass("ChequeTemplate")]
  public class ChequeTemplate : LocalizableNamePersistedEntity {
    [NotNullField]
    private ChequeType type;

    [HasDefaultValue]
    private int engineVersion;

    [NotNullField]
    [HasDefaultValue]
    private string template = "";

    /// <summary>
    /// Leaves type null and template empty until they are assigned.
    /// </summary>
    protected ChequeTemplate() {
    }

    /// <summary>
    /// Stores type and template directly, without the null checks that the setters perform.
    /// </summary>
    public ChequeTemplate(Guid id, LocalizableValue name, ChequeType type, string template)
      : base(id, name) {
      this.type = type;
      this.template = template;
    }

    public ChequeType Type {
      get {
        return type;
      }
      set {
        if (null == value) {
          throw new ArgumentNullException( 
            "value", "Unable to assign null to property marked as NotNull");
        }

        type = value;
      }
    }

    public string Template {
      get {
        return template;
      }
      set {
        if (null == value) {
          throw new ArgumentNullException( 
            "value", "Unable to assign null to property marked as NotNull");
        }

        template = value;
      }
    }

    /// <summary>
    /// No validation is done: any int is stored, and an unset value is 0.
    /// </summary>
    public int EngineVersion {
      get {
        return engineVersion;
      }
      set {
        engineVersion = value;
      }
    }
  }
}

/*
 * A cached entity recording, for one composite key of mark plus two identifiers, which document
 * type, document and document item it is tied to. The key and the document type are held not-null,
 * and their setters throw on null. The public constructor assigns all five values without checks.
 */
using Brarovo.Common.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.RemotingHibernate;
using System;

namespace Brarovo.Data {
  [Brarovo.Framework.Data.DataClassAttribute("EgaisMarkFirstPartialWriteoffInfo")]
  public class EgaisMarkFirstPartialWriteoffInfo : CachedEntity {
    /// <summary>
    /// Its identity comes from the mark together with sourceRarId and bRegId, as combined in
    /// EgaisMarkFirstPartialWriteoffInfoKey.
    /// </summary>
    [Brarovo.Framework.Data.NotNullFieldAttribute]
    private EgaisMarkFirstPartialWriteoffInfoKey key;
    /// <summary>
    /// Holds one of the fixed EgaisDocumentTypes instances, so it can be compared by reference with
    /// those fields.
    /// </summary>
    [Brarovo.Framework.Data.NotNullFieldAttribute]
    private EgaisDocumentTypes documentType;
    /// <summary>
    /// Both ids are non-nullable Guids, so they cannot represent absence with null.
    /// </summary>
    private Guid documentId;
    private Guid documentItemId;
    /// <summary>
    /// Leaves key and documentType null until their setters are called.
    /// </summary>
    protected EgaisMarkFirstPartialWriteoffInfo() { }
    public EgaisMarkFirstPartialWriteoffInfo(Guid id, EgaisMarkFirstPartialWriteoffInfoKey key, EgaisDocumentTypes documentType, Guid documentId, Guid documentItemId):base(id) {
      this.key = key;
      this.documentType = documentType;
      this.documentId = documentId;
      this.documentItemId = documentItemId;
    }
    public EgaisMarkFirstPartialWriteoffInfoKey Key {
      get {
        return key;
      }
      set {
        if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        key = value;
      }
    }
    public EgaisDocumentTypes DocumentType {
      get {
        return documentType;
      }
      set {
        if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
        documentType = value;
      }
    }
    public Guid DocumentId { get { return documentId; } set { documentId = value; } }
    public Guid DocumentItemId { get { return documentItemId; } set { documentItemId = value; } }
  }
}

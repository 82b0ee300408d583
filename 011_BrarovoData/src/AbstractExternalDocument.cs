/*
 * Holds the shared state of an abstract document entity: incoming date and number, creation and
 * modification info, a deleted flag, store, supplier, two comments and a list of
 * AbstractExternalDocumentItem lines. Each property except Items reads and writes its field
 * directly, with no validation or change tracking in this class. Any rule on the values is
 * therefore kept by subclasses or callers. The items list is created once with the object and
 * handed out by reference, so lines are added or removed by changing that list in place.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using Brarovo.Common.Attributes;
using Brarovo.Common.Dal;
using Brarovo.Common.Data;
using Brarovo.Common.Data.Operations;
using Brarovo.Common.Dynamic;
using Brarovo.Common.Environment;
using Brarovo.Common.Exceptions;
using Brarovo.Common.Expressions2;
using Brarovo.Common.Localization;
using Brarovo.Common.PrintableDocuments;
using Brarovo.Common.Rpc;
using Brarovo.Common.Util;
using Brarovo.Framework.Xml;
using Brarovo.Framework.Notifications;
using System.Linq.Expressions;
using Brarovo.Framework.Expressions2;
using Brarovo.Framework.Util;
using Brarovo.Framework.Data;
using System.Reactive.Linq;

namespace Brarovo.Data
{
   [DataClass("AbstractExternalDocument")]
   public abstract class AbstractExternalDocument : CachedEntity
   {
        DateTime? dateIncoming;
        string documentNumber;
        OperationInfo modifiedInfo;
        OperationInfo createdInfo;
        /// <summary>
        /// Starts as false, the bool default, until a caller or loader sets it.
        /// </summary>
        [HasDefaultValue]
        bool deleted;
        Store store;
        User supplier;
        string confirmedComment;
        string comment;
        /// <summary>
        /// The list comes from a field initializer, which runs whichever constructor is used, so
        /// Items is never null, even for an object built by the parameterless constructor.
        /// </summary>
        [NotNullField, HasDefaultValue]
        readonly List<AbstractExternalDocumentItem> items = new List<AbstractExternalDocumentItem>();
   
        /// <summary>
        /// Only subclasses can call this; every field except items keeps its default value.
        /// </summary>
        protected AbstractExternalDocument() 
      {
      }
    
        protected AbstractExternalDocument(Guid id) : base(id)
        {
        }
    
        public DateTime? DateIncoming
        {
        get
        {
            return dateIncoming;
        }
       set
       {
            dateIncoming = value;
       }
        }
        public string DocumentNumber
        {
        get
        {
            return documentNumber;
        }
       set
       {
            documentNumber = value;
       }
        }
        public OperationInfo ModifiedInfo
        {
        get
        {
            return modifiedInfo;
        }
       set
       {
            modifiedInfo = value;
       }
        }
        public OperationInfo CreatedInfo
        {
        get
        {
            return createdInfo;
        }
       set
       {
            createdInfo = value;
       }
        }
        public bool Deleted
        {
        get
        {
            return deleted;
        }
       set
       {
            deleted = value;
       }
        }
        public Store Store
        {
        get
        {
            return store;
        }
       set
       {
            store = value;
       }
        }
        public User Supplier
        {
        get
        {
            return supplier;
        }
       set
       {
            supplier = value;
       }
        }
        public string ConfirmedComment
        {
        get
        {
            return confirmedComment;
        }
       set
       {
            confirmedComment = value;
       }
        }
        public string Comment
        {
        get
        {
            return comment;
        }
       set
       {
            comment = value;
       }
        }
        /// <summary>
        /// Getter only: callers can change the contents but never swap the list, so references to
        /// it held elsewhere stay in step with the document.
        /// </summary>
        public List<AbstractExternalDocumentItem> Items
        {
        get
        {
            return items;
        }
        }
   }
}

/*
 * Carries one named attribute of a user event: a composite key, a type string and four typed value
 * slots for a number, a string, a date or a guid. The full constructor stores every argument as
 * given. Nothing here checks that only one slot is filled or that the filled slot agrees with
 * Type. UserEvent keeps these in a HashSet, and since this class has no base class and no Equals
 * or GetHashCode override, the set compares instances by reference.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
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
   [DataClass("UserEventAttribute")]
   public class UserEventAttribute
   {
       UserEventAttributeId id;
       string type;
       decimal? valueNumber;
       string valueString;
       DateTime? valueDate;
       Guid? valueGuid;
   
        /// <summary>
        /// Marked Obsolete, so each use in C# source raises a warning; it leaves the id, type and
        /// every value slot null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public UserEventAttribute()
      {
      }
    
   
        /// <summary>
        /// Any nullable slot may be passed as null. The id is a class, so only its reference is
        /// stored, and later changes made through the id's setters show up here too.
        /// </summary>
        public UserEventAttribute(UserEventAttributeId id, string type, decimal? valueNumber, string valueString, DateTime? valueDate, Guid? valueGuid)
        {
            this.id = id;
            this.type = type;
            this.valueNumber = valueNumber;
            this.valueString = valueString;
            this.valueDate = valueDate;
            this.valueGuid = valueGuid;
        }
    
        public UserEventAttributeId Id
        {
        get
        {
            return id;
        }
       set
       {
            id = value;
       }
        }
        public string Type
        {
        get
        {
            return type;
        }
       set
       {
            type = value;
       }
        }
        public decimal? ValueNumber
        {
        get
        {
            return valueNumber;
        }
       set
       {
            valueNumber = value;
       }
        }
        public string ValueString
        {
        get
        {
            return valueString;
        }
       set
       {
            valueString = value;
       }
        }
        public DateTime? ValueDate
        {
        get
        {
            return valueDate;
        }
       set
       {
            valueDate = value;
       }
        }
        public Guid? ValueGuid
        {
        get
        {
            return valueGuid;
        }
       set
       {
            valueGuid = value;
       }
        }
   }
}

/*
 * A key for a user event attribute made of a date, an optional event id and a name, each with a
 * plain read and write property.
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
   [DataClass("UserEventAttributeId")]
   public class UserEventAttributeId
   {
        /// <summary>
        /// DateTime is a value type, so an id built by the protected constructor holds
        /// DateTime.MinValue here rather than null.
        /// </summary>
        DateTime date;
        Guid? userEvent;
        string name;
   
        protected UserEventAttributeId() 
      {
      }
    
        /// <summary>
        /// Stores all three parts as given; with no Equals or GetHashCode defined, two ids with
        /// equal parts still compare as different objects.
        /// </summary>
        public UserEventAttributeId(DateTime date, Guid? userEvent, string name)
        {
            this.date = date;
            this.userEvent = userEvent;
            this.name = name;
        }
   
        /// <summary>
        /// Sets only the date; userEvent and name stay null until their setters run.
        /// </summary>
        public UserEventAttributeId(DateTime date)
        {
            this.date = date;
        }
    
        public DateTime Date
        {
        get
        {
            return date;
        }
       set
       {
            date = value;
       }
        }
        public Guid? UserEvent
        {
        get
        {
            return userEvent;
        }
       set
       {
            userEvent = value;
       }
        }
        public string Name
        {
        get
        {
            return name;
        }
       set
       {
            name = value;
       }
        }
   }
}

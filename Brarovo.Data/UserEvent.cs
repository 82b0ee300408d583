/*
 * Extends BrarovoEvent with an event type string and a set of attributes. The four-argument
 * constructor passes id, department and date to the base and stores the type. The two-argument one
 * sets neither type nor department here.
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
   [DataClass("UserEvent")]
   public class UserEvent : BrarovoEvent
   {
        /// <summary>
        /// A plain string with no check against UserActionEventType or any other list, so any value
        /// can be stored.
        /// </summary>
        string eventType;
        /// <summary>
        /// Created once with the object and never replaced, so Attributes is never null. Because
        /// UserEventAttribute keeps reference equality, adding two separate attributes with equal
        /// contents keeps both.
        /// </summary>
        [NotNullField, HasDefaultValue]
        readonly HashSet<UserEventAttribute> attributes = new HashSet<UserEventAttribute>();
   
        protected UserEvent() 
      {
      }
    
        public UserEvent(Guid id, DepartmentEntity department, DateTime date, string eventType) : base(id, department, date)
        {
            this.eventType = eventType;
        }
   
        public UserEvent(Guid id, DateTime date) : base(id, date)
        {
        }
    
        public string EventType
        {
        get
        {
            return eventType;
        }
       set
       {
            eventType = value;
       }
        }
        public HashSet<UserEventAttribute> Attributes
        {
        get
        {
            return attributes;
        }
        }
   }
}

/*
 * Defines three severity constants, each pairing its name with an integer rank and a resource key
 * for a localized display name. The rank gives the order: HIGH is 2, MIDDLE 1 and LOW 0, so
 * comparing Value sorts by severity.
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
   [DataClass("UserEventSeverity")]
   [EnumClass]
   public class UserEventSeverity : LocalizableName<UserEventSeverity>
   {
       readonly int value;
   
       readonly string __value;
           
       readonly string __nameResId;
   
       private UserEventSeverity(string __value, int value) {
      this.__value = __value;
      // The key is built from the name, for example HIGH gives "USEREVENTSEVERITY_NAME_HIGH", so
      // renaming a constant changes its key.
      this.__nameResId = "USEREVENTSEVERITY_NAME_" + __value;
      this.value = value;
   }
   /// <summary>
   /// Exact, case-sensitive match on the name: "High", null or a rank string such as "2" all throw
   /// ArgumentException.
   /// </summary>
   public static UserEventSeverity Parse(string value)
   {
       switch(value){
           case "HIGH": return UserEventSeverity.HIGH;
            case "MIDDLE": return UserEventSeverity.MIDDLE;
            case "LOW": return UserEventSeverity.LOW;
       default:
       throw new System.ArgumentException("Undefined enum constant:" + value);
       }
   }

      public static UserEventSeverity[] VALUES {
            get {
                // A new array on each call, ordered from highest to lowest rank: HIGH, MIDDLE,
                // LOW.
                return new UserEventSeverity[] { HIGH, MIDDLE, LOW };
            }
        }
        

        public string _Value { get { return __value; } }

        public override string NameResId { get { return __nameResId; } }
        public  int Value { get { return value; } }
        public static readonly UserEventSeverity HIGH = new UserEventSeverity("HIGH", 2);
        public static readonly UserEventSeverity MIDDLE = new UserEventSeverity("MIDDLE", 1);
        public static readonly UserEventSeverity LOW = new UserEventSeverity("LOW", 0);
   }
}

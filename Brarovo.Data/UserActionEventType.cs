/*
 * Defines 35 action event constants, each with its name, a short code Id, a Purgeable flag and two
 * resource keys for a localized full name and short name. The private constructor derives both
 * keys from the name. The fields are the only instances, so Parse, VALUES and the fields return
 * the same objects. Parse works from the name only; no lookup here maps the short Id back to an
 * instance. UserEvent stores its event type as a plain string rather than as an instance of this
 * class.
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
   [DataClass("UserActionEventType")]
   [EnumClass]
   public class UserActionEventType : LocalizableName<UserActionEventType>, ILocalizableShortName
   {
       /// <summary>
       /// Short code per constant, distinct across all 35 as declared but different from the name,
       /// for example ORDER_STORNO has "Storn"; codes such as "ODlE" and "ODsE" differ in one
       /// letter, so they are compared as exact strings.
       /// </summary>
       readonly string id;
       /// <summary>
       /// Set per constant: 21 constants are true and 14 false, and related pairs can differ, for
       /// example PENALTY is true while PENALTY_CANCEL is false.
       /// </summary>
       readonly bool purgeable;
   
       readonly string __value;
           
       readonly string __nameResId;
   
       
       readonly string __shortNameResId;
   
       /// <summary>
       /// Both resource keys come from the name, for example ORDER_OPEN yields
       /// "USERACTIONEVENTTYPE_NAME_ORDER_OPEN" and "USERACTIONEVENTTYPE_SHORTNAME_ORDER_OPEN"; the
       /// short code enters neither key.
       /// </summary>
       private UserActionEventType(string __value, string id, bool purgeable) {
      this.__value = __value;
      this.__nameResId = "USERACTIONEVENTTYPE_NAME_" + __value;
      this.__shortNameResId = "USERACTIONEVENTTYPE_SHORTNAME_" + __value;
      this.id = id;
      this.purgeable = purgeable;
   }
   /// <summary>
   /// Case-sensitive match on the full name only: Parse("ORDER_OPEN") returns ORDER_OPEN, while its
   /// short code "OOpE" throws. Null or an unknown name also reaches the default branch.
   /// </summary>
   public static UserActionEventType Parse(string value)
   {
       switch(value){
           case "ADVANCE": return UserActionEventType.ADVANCE;
            case "BONUS": return UserActionEventType.BONUS;
            case "CARD_AUTHORIZATION": return UserActionEventType.CARD_AUTHORIZATION;
            case "CASHIER_SESSION_OPEN": return UserActionEventType.CASHIER_SESSION_OPEN;
            case "CASHIER_SESSION_CLOSE": return UserActionEventType.CASHIER_SESSION_CLOSE;
            case "ORDER_DELETE": return UserActionEventType.ORDER_DELETE;
            case "ORDER_DISCOUNT": return UserActionEventType.ORDER_DISCOUNT;
            case "ORDER_OPEN": return UserActionEventType.ORDER_OPEN;
            case "ORDER_PAYMENT": return UserActionEventType.ORDER_PAYMENT;
            case "ORDER_PRECHEQUE": return UserActionEventType.ORDER_PRECHEQUE;
            case "ORDER_PREPAY": return UserActionEventType.ORDER_PREPAY;
            case "ORDER_PRINT": return UserActionEventType.ORDER_PRINT;
            case "PAY_COLLECTION": return UserActionEventType.PAY_COLLECTION;
            case "PAY_IN": return UserActionEventType.PAY_IN;
            case "PAY_OUT": return UserActionEventType.PAY_OUT;
            case "PENALTY": return UserActionEventType.PENALTY;
            case "PERSONAL_SESSION_OPEN": return UserActionEventType.PERSONAL_SESSION_OPEN;
            case "PERSONAL_SESSION_CLOSE": return UserActionEventType.PERSONAL_SESSION_CLOSE;
            case "PIN_AUTHORIZATION": return UserActionEventType.PIN_AUTHORIZATION;
            case "ORDER_STORNO": return UserActionEventType.ORDER_STORNO;
            case "SESSION_CLOSE": return UserActionEventType.SESSION_CLOSE;
            case "SESSION_OPEN": return UserActionEventType.SESSION_OPEN;
            case "PENALTY_CANCEL": return UserActionEventType.PENALTY_CANCEL;
            case "BONUS_CANCEL": return UserActionEventType.BONUS_CANCEL;
            case "BACK_LOGIN": return UserActionEventType.BACK_LOGIN;
            case "BACK_LOGOUT": return UserActionEventType.BACK_LOGOUT;
            case "DOCUMENT_CREATION": return UserActionEventType.DOCUMENT_CREATION;
            case "DOCUMENT_MODIFICATION": return UserActionEventType.DOCUMENT_MODIFICATION;
            case "DOCUMENT_DELETION": return UserActionEventType.DOCUMENT_DELETION;
            case "DOCUMENT_UNDELETION": return UserActionEventType.DOCUMENT_UNDELETION;
            case "DOCUMENT_PROCESSING": return UserActionEventType.DOCUMENT_PROCESSING;
            case "DOCUMENT_UNPROCESSING": return UserActionEventType.DOCUMENT_UNPROCESSING;
            case "RESERVE_CREATION": return UserActionEventType.RESERVE_CREATION;
            case "RESERVE_MODIFICATION": return UserActionEventType.RESERVE_MODIFICATION;
            case "RESERVE_CLOSE": return UserActionEventType.RESERVE_CLOSE;
       default:
       // The message ends with the rejected input, for example "Undefined enum constant:OOpE".
       throw new System.ArgumentException("Undefined enum constant:" + value);
       }
   }

      /// <summary>
      /// A new 35-entry array on each call, in the same order as the Parse cases and the
      /// declarations. As a getter it reads the fields after static initialization instead of
      /// capturing nulls.
      /// </summary>
      public static UserActionEventType[] VALUES {
            get {
                return new UserActionEventType[] { ADVANCE, BONUS, CARD_AUTHORIZATION, CASHIER_SESSION_OPEN, CASHIER_SESSION_CLOSE, ORDER_DELETE, ORDER_DISCOUNT, ORDER_OPEN, ORDER_PAYMENT, ORDER_PRECHEQUE, ORDER_PREPAY, ORDER_PRINT, PAY_COLLECTION, PAY_IN, PAY_OUT, PENALTY, PERSONAL_SESSION_OPEN, PERSONAL_SESSION_CLOSE, PIN_AUTHORIZATION, ORDER_STORNO, SESSION_CLOSE, SESSION_OPEN, PENALTY_CANCEL, BONUS_CANCEL, BACK_LOGIN, BACK_LOGOUT, DOCUMENT_CREATION, DOCUMENT_MODIFICATION, DOCUMENT_DELETION, DOCUMENT_UNDELETION, DOCUMENT_PROCESSING, DOCUMENT_UNPROCESSING, RESERVE_CREATION, RESERVE_MODIFICATION, RESERVE_CLOSE };
            }
        }
        

        /// <summary>
        /// Returns the name that Parse accepts, so Parse(x._Value) yields x for every constant.
        /// </summary>
        public string _Value { get { return __value; } }

        public override string NameResId { get { return __nameResId; } }
        /// <summary>
        /// Formed like NameResId but with the SHORTNAME prefix in place of NAME.
        /// </summary>
        public  string ShortNameResId { get { return __shortNameResId; } }
        /// <summary>
        /// Returns the short code, not the name, so _Value rather than Id is what Parse expects.
        /// </summary>
        public  string Id { get { return id; } }
        public  bool Purgeable { get { return purgeable; } }
        /// <summary>
        /// Arguments are name, short code and Purgeable, in that order. Adding a constant needs a
        /// field, a Parse case and a VALUES entry; a short code used by no other constant keeps the
        /// Ids distinct.
        /// </summary>
        public static readonly UserActionEventType ADVANCE = new UserActionEventType("ADVANCE", "ADV", true);
        public static readonly UserActionEventType BONUS = new UserActionEventType("BONUS", "BONUS", true);
        public static readonly UserActionEventType CARD_AUTHORIZATION = new UserActionEventType("CARD_AUTHORIZATION", "CrAE", true);
        /// <summary>
        /// The open and close constants for cashier, personal and plain sessions are all created
        /// with Purgeable false.
        /// </summary>
        public static readonly UserActionEventType CASHIER_SESSION_OPEN = new UserActionEventType("CASHIER_SESSION_OPEN", "CSOE", false);
        public static readonly UserActionEventType CASHIER_SESSION_CLOSE = new UserActionEventType("CASHIER_SESSION_CLOSE", "CSCE", false);
        /// <summary>
        /// Of the ORDER_ constants, DELETE, OPEN, PRECHEQUE, PRINT and STORNO are purgeable, while
        /// DISCOUNT, PAYMENT and PREPAY are not.
        /// </summary>
        public static readonly UserActionEventType ORDER_DELETE = new UserActionEventType("ORDER_DELETE", "ODlE", true);
        public static readonly UserActionEventType ORDER_DISCOUNT = new UserActionEventType("ORDER_DISCOUNT", "ODsE", false);
        public static readonly UserActionEventType ORDER_OPEN = new UserActionEventType("ORDER_OPEN", "OOpE", true);
        public static readonly UserActionEventType ORDER_PAYMENT = new UserActionEventType("ORDER_PAYMENT", "OPyE", false);
        public static readonly UserActionEventType ORDER_PRECHEQUE = new UserActionEventType("ORDER_PRECHEQUE", "OPcE", true);
        public static readonly UserActionEventType ORDER_PREPAY = new UserActionEventType("ORDER_PREPAY", "OPpE", false);
        public static readonly UserActionEventType ORDER_PRINT = new UserActionEventType("ORDER_PRINT", "OPnE", true);
        /// <summary>
        /// The three PAY_ constants are all created with Purgeable false.
        /// </summary>
        public static readonly UserActionEventType PAY_COLLECTION = new UserActionEventType("PAY_COLLECTION", "PAYCOL", false);
        public static readonly UserActionEventType PAY_IN = new UserActionEventType("PAY_IN", "PAYIN", false);
        public static readonly UserActionEventType PAY_OUT = new UserActionEventType("PAY_OUT", "PAYOUT", false);
        public static readonly UserActionEventType PENALTY = new UserActionEventType("PENALTY", "PENAL", true);
        public static readonly UserActionEventType PERSONAL_SESSION_OPEN = new UserActionEventType("PERSONAL_SESSION_OPEN", "PSOE", false);
        public static readonly UserActionEventType PERSONAL_SESSION_CLOSE = new UserActionEventType("PERSONAL_SESSION_CLOSE", "PSCE", false);
        public static readonly UserActionEventType PIN_AUTHORIZATION = new UserActionEventType("PIN_AUTHORIZATION", "PiAE", true);
        public static readonly UserActionEventType ORDER_STORNO = new UserActionEventType("ORDER_STORNO", "Storn", true);
        public static readonly UserActionEventType SESSION_CLOSE = new UserActionEventType("SESSION_CLOSE", "CSE", false);
        public static readonly UserActionEventType SESSION_OPEN = new UserActionEventType("SESSION_OPEN", "OSE", false);
        public static readonly UserActionEventType PENALTY_CANCEL = new UserActionEventType("PENALTY_CANCEL", "PCANC", false);
        public static readonly UserActionEventType BONUS_CANCEL = new UserActionEventType("BONUS_CANCEL", "BCANC", false);
        public static readonly UserActionEventType BACK_LOGIN = new UserActionEventType("BACK_LOGIN", "BALOG", true);
        public static readonly UserActionEventType BACK_LOGOUT = new UserActionEventType("BACK_LOGOUT", "BLOUT", true);
        /// <summary>
        /// All six DOCUMENT_ constants and all three RESERVE_ constants are created with Purgeable
        /// true.
        /// </summary>
        public static readonly UserActionEventType DOCUMENT_CREATION = new UserActionEventType("DOCUMENT_CREATION", "DOCCR", true);
        public static readonly UserActionEventType DOCUMENT_MODIFICATION = new UserActionEventType("DOCUMENT_MODIFICATION", "DOCMD", true);
        public static readonly UserActionEventType DOCUMENT_DELETION = new UserActionEventType("DOCUMENT_DELETION", "DOCDL", true);
        public static readonly UserActionEventType DOCUMENT_UNDELETION = new UserActionEventType("DOCUMENT_UNDELETION", "DOCUD", true);
        public static readonly UserActionEventType DOCUMENT_PROCESSING = new UserActionEventType("DOCUMENT_PROCESSING", "DOCPRC", true);
        public static readonly UserActionEventType DOCUMENT_UNPROCESSING = new UserActionEventType("DOCUMENT_UNPROCESSING", "DOCUNP", true);
        public static readonly UserActionEventType RESERVE_CREATION = new UserActionEventType("RESERVE_CREATION", "RESCR", true);
        public static readonly UserActionEventType RESERVE_MODIFICATION = new UserActionEventType("RESERVE_MODIFICATION", "RESMD", true);
        public static readonly UserActionEventType RESERVE_CLOSE = new UserActionEventType("RESERVE_CLOSE", "RESDL", true);
   }
}

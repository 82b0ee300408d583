/*
 * Defines a closed set of eight card status constants, each pairing a name string, an integer code
 * from 0 to 7 and a Russian display text. The constructor is private, so these static fields are
 * the only instances and can be compared by reference. Parse maps a name back to its constant,
 * VALUES lists all eight in code order, and Value, FriendlyName and ToString expose the parts of
 * each constant.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using ArgumentNullException = System.ArgumentNullException;
using ArgumentException = System.ArgumentException;
using InvalidOperationException = System.InvalidOperationException;

// ReSharper disable once CheckNamespace
namespace Brarovo.Data
{
	[Brarovo.Framework.Data.DataClass("WeldelixCardStatus")]
    [Brarovo.Framework.Data.EnumClass]
	public class WeldelixCardStatus
	{
        #pragma warning disable 1591
		/// <summary>
		/// Codes run 0 to 7 in declaration order, matching positions in VALUES; a new constant also
		/// needs a case in Parse and an entry in VALUES.
		/// </summary>
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_NOT_REGISTERED = new Brarovo.Data.WeldelixCardStatus("STATUS_NOT_REGISTERED", 0, "Не зарегистрирована");
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_ACTIVE = new Brarovo.Data.WeldelixCardStatus("STATUS_ACTIVE", 1, "Активна");
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_STOPPED = new Brarovo.Data.WeldelixCardStatus("STATUS_STOPPED", 2, "Приостановлена");
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_CANCELED = new Brarovo.Data.WeldelixCardStatus("STATUS_CANCELED", 3, "Отменена");
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_REPLACED = new Brarovo.Data.WeldelixCardStatus("STATUS_REPLACED", 4, "Заменена");
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_OBSOLETE = new Brarovo.Data.WeldelixCardStatus("STATUS_OBSOLETE", 5, "Устарела");
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_BLOCKED = new Brarovo.Data.WeldelixCardStatus("STATUS_BLOCKED", 6, "Блокирована");
		public static readonly Brarovo.Data.WeldelixCardStatus STATUS_AUTHORIZED = new Brarovo.Data.WeldelixCardStatus("STATUS_AUTHORIZED", 7, "Авторизована");
		#pragma warning restore 1591

        
		private readonly System.Int32 value;
		private readonly System.String friendlyName;
		private readonly string __value;
		
		/// <summary>
		/// Private so that no instance exists beyond the static fields above.
		/// </summary>
		private WeldelixCardStatus(string _value, System.Int32 value, System.String friendlyName)
		{
			this.__value = _value;
			this.value = value;
			this.friendlyName = friendlyName;
		}

		/// <summary>
		/// Matches the exact, case-sensitive name, so "STATUS_ACTIVE" gives STATUS_ACTIVE. A
		/// numeric code such as "1", a lowercase name or a null value matches no case, falls to
		/// default and throws ArgumentException.
		/// </summary>
		public static Brarovo.Data.WeldelixCardStatus Parse(System.String value)
		{
		    switch (value)
		    {
		        case "STATUS_NOT_REGISTERED": return STATUS_NOT_REGISTERED;
		        case "STATUS_ACTIVE": return STATUS_ACTIVE;
		        case "STATUS_STOPPED": return STATUS_STOPPED;
		        case "STATUS_CANCELED": return STATUS_CANCELED;
		        case "STATUS_REPLACED": return STATUS_REPLACED;
		        case "STATUS_OBSOLETE": return STATUS_OBSOLETE;
		        case "STATUS_BLOCKED": return STATUS_BLOCKED;
		        case "STATUS_AUTHORIZED": return STATUS_AUTHORIZED;
		        default: throw new System.ArgumentException("Undefined enum constant:" + value);
		    }
		}

		public static Brarovo.Data.WeldelixCardStatus[] VALUES
		{
			get
			{
			    // A new array is built on every read, so a caller can change its copy without
			    // affecting what later reads return.
			    return new Brarovo.Data.WeldelixCardStatus[] { STATUS_NOT_REGISTERED, STATUS_ACTIVE, STATUS_STOPPED, STATUS_CANCELED, STATUS_REPLACED, STATUS_OBSOLETE, STATUS_BLOCKED, STATUS_AUTHORIZED };
			}
		}

		public string _Value  => __value;

	    /// <summary>
	    /// Returns the name rather than the friendly text, so ToString output can be passed back to
	    /// Parse.
	    /// </summary>
	    public override string ToString()
		{
		    return __value;
		}

	    public Int32 Value => value;

	    public String FriendlyName => friendlyName;
    }
}

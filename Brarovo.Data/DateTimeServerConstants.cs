/*
 * Enumerates three fixed dates as a class of shared static instances. Each date is deserialized
 * once from an XML string with an explicit offset when the type initializes. If Serializer throws
 * there, the type fails to initialize. Parse maps a key to its shared instance, VALUES returns a
 * new array per call, and ToString gives the key.
 */
using System;
using Brarovo.Framework;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Констатнты, задающие дату
	/// </summary>
	[DataClass("DateTimeServerConstants")]
	[EnumClass]
	public class DateTimeServerConstants
	{	
				/// <summary>
				/// The offset in this string differs from the offsets for MAX_DATE and MIN_DATE.
				/// </summary>
				public static readonly DateTimeServerConstants EXAMPLE_DATE = new DateTimeServerConstants("EXAMPLE_DATE", Serializer.Deserialize<DateTime>("<r>2008-05-06T00:00:00.000+04:00</r>", false));

				public static readonly DateTimeServerConstants MAX_DATE = new DateTimeServerConstants("MAX_DATE", Serializer.Deserialize<DateTime>("<r>2500-01-01T00:00:00.000+03:00</r>", false));

				public static readonly DateTimeServerConstants MIN_DATE = new DateTimeServerConstants("MIN_DATE", Serializer.Deserialize<DateTime>("<r>1900-01-01T00:00:00.000+03:00</r>", false));

				private readonly DateTime dateTime;
		
				public DateTime DateTime
		{
			get { return dateTime;}
		}
				
				private readonly string __value;
		
		
        /// <summary>
        /// Stores only the key and the date; unlike the period enumeration, no resource id is
        /// built.
        /// </summary>
        private DateTimeServerConstants(string __value , DateTime dateTime) {
            this.__value = __value;
			            			this.dateTime = dateTime;
			            
        }

		/// <summary>
		/// Matching is exact and case-sensitive; any other text, including null, throws
		/// ArgumentException.
		/// </summary>
		public static DateTimeServerConstants Parse(String value) {
			switch(value) {				
				case "EXAMPLE_DATE":
					return EXAMPLE_DATE;
				case "MAX_DATE":
					return MAX_DATE;
				case "MIN_DATE":
					return MIN_DATE;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DateTimeServerConstants[] VALUES {get {return new DateTimeServerConstants[] {
            EXAMPLE_DATE, MAX_DATE, MIN_DATE        };
        }
        }
        
		public string _Value {
			get {return __value;}
		}
		/// <summary>
		/// Returns the key, so Parse(MAX_DATE.ToString()) yields the same MAX_DATE instance.
		/// </summary>
		public override string ToString()
		{
			return __value;
		}
		
    }
}

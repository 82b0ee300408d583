/*
 * Acts as an enum-like class with one constant, DEFAULT_SETTINGS, which keeps 60 days of events
 * and has a maximum of 7 event days to clean. Parse, VALUES and ToString convert between the
 * constant and its name.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Значения по умолчанию для очистки старых событий
	/// </summary>
	[DataClass("CleanEventsDefaults")]
	[EnumClass]
	public class CleanEventsDefaults {
		private readonly int eventsDaysToStore;

		private readonly int maxEventDaysToClean;

		private readonly string __value;

		private CleanEventsDefaults(string __value, int eventsDaysToStore, int maxEventDaysToClean) {
			this.__value = __value;
			this.eventsDaysToStore = eventsDaysToStore;
			this.maxEventDaysToClean = maxEventDaysToClean;
		}

		public static readonly CleanEventsDefaults DEFAULT_SETTINGS = new CleanEventsDefaults("DEFAULT_SETTINGS", 60, 7);

		/// <summary>
		/// Only the exact, case-sensitive name "DEFAULT_SETTINGS" matches; any other string, null
		/// included, throws ArgumentException.
		/// </summary>
		public static CleanEventsDefaults Parse(string value) {
			if (value == "DEFAULT_SETTINGS") {
				return DEFAULT_SETTINGS;
			}
			throw new ArgumentException("Undefined enum constant:" + value);
		}

		/// <summary>
		/// Each read builds a new one-element array, so a caller that changes it leaves the
		/// constant untouched.
		/// </summary>
		public static CleanEventsDefaults[] VALUES {
			get { return new CleanEventsDefaults[] { DEFAULT_SETTINGS }; }
		}

		public string _Value {
			get { return __value; }
		}

		public override string ToString() {
			return __value;
		}

		public int EventsDaysToStore {
			get { return eventsDaysToStore; }
		}

		public int MaxEventDaysToClean {
			get { return maxEventDaysToClean; }
		}
	}
}

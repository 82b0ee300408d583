/*
 * Models a closed set of notice types as a class with three static instances, each pairing a
 * stored code with a display name. Parse maps a code back to its instance, and VALUES lists all
 * three.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Тип системного уведомления.
	/// </summary>
	[DataClass("NoticeType")]
	[EnumClass]
	public class NoticeType {
		/// <summary>
		///  строка идентификатор элемента перечисления для хранения в БД.
		/// </summary>
		private readonly string name;

		private readonly string __value;

		private NoticeType(string __value, string name) {
			this.__value = __value;
			this.name = name;
		}

		public static readonly NoticeType OLAP = new NoticeType("OLAP", "Olap");
		public static readonly NoticeType EVENTS = new NoticeType("EVENTS", "Events");
		public static readonly NoticeType MEDICAL_ANALYSIS = new NoticeType("MEDICAL_ANALYSIS", "MedicalAnalysis");

		/// <summary>
		/// Matches the stored code exactly and with case, so "OLAP" returns OLAP, while "Olap" or
		/// null falls to default and throws ArgumentException.
		/// </summary>
		public static NoticeType Parse(string value) {
			switch(value) {
				case "OLAP": return OLAP;
				case "EVENTS": return EVENTS;
				case "MEDICAL_ANALYSIS": return MEDICAL_ANALYSIS;
				default: throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Builds a new array on every read, so a caller can change the array it gets without
		/// affecting later reads.
		/// </summary>
		public static NoticeType[] VALUES {
			get {
				return new NoticeType[]{
				OLAP,
				EVENTS,
				MEDICAL_ANALYSIS
				};
			}
		}

		public string _Value {
			get {
				return __value;
			}
		}

		public override string ToString() {
			return __value;
		}

		public string Name {
			get { return name; }
		}
	}
}

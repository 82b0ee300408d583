/*
 * Three plain data carriers: KladrObject for one classifier record and its parent information,
 * KladrSynchronizationResult for the outcome and counts of a street synchronization, and
 * StreetSearchRequest for street lookup criteria. None of them validates input, and each property
 * simply reads or writes its field.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("KladrObject")]
	public class KladrObject
	{
		private string id;
		private string name;
		/// <summary>
		/// Typed as object, so any value can be stored here, and readers must check its runtime
		/// type before using it.
		/// </summary>
		private object zip;
		private string type;
		private string typeShort;
		private string okato;
		private string parentName;
		private string parentType;
		private string parentTypeShort;
		/// <summary>
		/// The constructor does not set this list, so it is null until assigned. It is also
		/// separate from ParentName, ParentType and ParentTypeShort, and nothing keeps those fields
		/// in step with the list.
		/// </summary>
		private List<KladrObject> parents;

		public KladrObject()
		{
		}

		/// <summary>
		/// Every field except Parents is taken from the arguments as given, including nulls.
		/// </summary>
		public KladrObject(string id, string name, object zip, string type, string typeShort, string okato, string parentName, 
			string parentType, string parentTypeShort)
		{
			this.id = id;
			this.name = name;
			this.zip = zip;
			this.type = type;
			this.typeShort = typeShort;
			this.okato = okato;
			this.parentName = parentName;
			this.parentType = parentType;
			this.parentTypeShort = parentTypeShort;
		}

		public string Id
		{
			get { return id; }
			set { id = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public object Zip
		{
			get { return zip; }
			set { zip = value; }
		}

		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		public string TypeShort
		{
			get { return typeShort; }
			set { typeShort = value; }
		}

		public string Okato
		{
			get { return okato; }
			set { okato = value; }
		}

		public string ParentName
		{
			get { return parentName; }
			set { parentName = value; }
		}

		public string ParentType
		{
			get { return parentType; }
			set { parentType = value; }
		}

		public string ParentTypeShort
		{
			get { return parentTypeShort; }
			set { parentTypeShort = value; }
		}

		public List<KladrObject> Parents
		{
			get { return parents; }
			set { parents = value; }
		}
	}

	[DataClass("KladrSynchronizationResult")]
	public class KladrSynchronizationResult
	{
		/// <summary>
		/// A plain bool, so it defaults to false when the parameterless constructor is used.
		/// </summary>
		private bool success;
		private bool? alreadyExistStreets;
		/// <summary>
		/// The counts are nullable, so a missing count (null) stays distinct from a reported zero.
		/// </summary>
		private int? kladrStreetsAmount;
		private int? matchedRmsStreetsAmount;
		private int? deletedRmsStreetsAmount;

		public KladrSynchronizationResult()
		{
		}

		public KladrSynchronizationResult(bool success, bool? alreadyExistStreets, int? kladrStreetsAmount, 
			int? matchedRmsStreetsAmount, int? deletedRmsStreetsAmount)
		{
			this.success = success;
			this.alreadyExistStreets = alreadyExistStreets;
			this.kladrStreetsAmount = kladrStreetsAmount;
			this.matchedRmsStreetsAmount = matchedRmsStreetsAmount;
			this.deletedRmsStreetsAmount = deletedRmsStreetsAmount;
		}

		public bool Success
		{
			get { return success; }
			set { success = value; }
		}

		public bool? AlreadyExistStreets
		{
			get { return alreadyExistStreets; }
			set { alreadyExistStreets = value; }
		}

		public int? KladrStreetsAmount
		{
			get { return kladrStreetsAmount; }
			set { kladrStreetsAmount = value; }
		}

		public int? MatchedRmsStreetsAmount
		{
			get { return matchedRmsStreetsAmount; }
			set { matchedRmsStreetsAmount = value; }
		}

		public int? DeletedRmsStreetsAmount
		{
			get { return deletedRmsStreetsAmount; }
			set { deletedRmsStreetsAmount = value; }
		}
	}

	[DataClass("StreetSearchRequest")]
	public class StreetSearchRequest
	{
		private string classifierId;
		/// <summary>
		/// Nullable Guid, unlike the string ClassifierId, so the two identifiers come in different
		/// forms.
		/// </summary>
		private Guid? id;
		private string city;
		private string name;

		/// <summary>
		/// Protected, so outside code must use the four-argument constructor, where any argument
		/// may be null.
		/// </summary>
		protected StreetSearchRequest()
		{
		}

		public StreetSearchRequest(string classifierId, Guid? id, string city, string name)
		{
			this.classifierId = classifierId;
			this.id = id;
			this.city = city;
			this.name = name;
		}

		public string ClassifierId
		{
			get { return classifierId; }
			set { classifierId = value; }
		}

		public Guid? Id
		{
			get { return id; }
			set { id = value; }
		}

		public string City
		{
			get { return city; }
			set { city = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}
	}

}

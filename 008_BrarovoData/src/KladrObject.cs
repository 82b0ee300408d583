/*
 * Carries one record: its id, name, zip, type with short form, an okato code, the parent's name,
 * type and short type, and a list of parent objects. Every member is a plain getter and setter
 * with no checks. The nine-argument constructor fills every field except the parent list.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( "KladrObject" )]
	public class KladrObject
	{
		private string id;
		private string name;
		/// <summary>
		/// Typed as object, so any value can be stored, and readers must cast or check its runtime
		/// type.
		/// </summary>
		private object zip;
		private string type;
		private string typeShort;
		private string okato;
		private string parentName;
		private string parentType;
		private string parentTypeShort;
		/// <summary>
		/// No constructor sets this, so it is null until assigned through Parents. It holds further
		/// KladrObject instances, each with its own Parents list.
		/// </summary>
		private List<KladrObject> parents;

		public KladrObject()
		{
		}

	    public KladrObject( string id, string name, object zip, string type, string typeShort, string okato, string parentName, string parentType, string parentTypeShort )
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
			get
			{
				return id;
			}

			set
			{
				id = value;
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

		public object Zip
		{
			get
			{
				return zip;
			}

			set
			{
				zip = value;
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

		public string TypeShort
		{
			get
			{
				return typeShort;
			}

			set
			{
				typeShort = value;
			}
		}

		public string Okato
		{
			get
			{
				return okato;
			}

			set
			{
				okato = value;
			}
		}

		public string ParentName
		{
			get
			{
				return parentName;
			}

			set
			{
				parentName = value;
			}
		}

		public string ParentType
		{
			get
			{
				return parentType;
			}

			set
			{
				parentType = value;
			}
		}

		public string ParentTypeShort
		{
			get
			{
				return parentTypeShort;
			}

			set
			{
				parentTypeShort = value;
			}
		}

        public List<KladrObject> Parents
        {
            get
            {
                return parents;
            }
            set
            {
                parents = value;
            }
        }
	}
}

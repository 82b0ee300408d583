/*
 * Bundles four lookup values: a classifier id string, an optional Guid id, a city string and a
 * name string. The public constructor sets all four with no validation, and each property is a
 * plain accessor.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("StreetSearchRequest")]
	public class StreetSearchRequest
	{
		private string classifierId;

		public string ClassifierId
		{
			get
			{
				return classifierId;
			}

            set
			{
				classifierId = value;
			}
		}

        private Guid? id;

        public Guid? Id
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

		private string city;

        public string City
		{
            get
            {
                return city;
            }

            set
            {
                city = value;
            }
        }

        private string name;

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

        /// <summary>
        /// Protected, so outside code must use the four-argument constructor; it leaves every field
        /// null.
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
	}
}

using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Класс группы расположений
    /// </summary>
    [RootEntity]
    [DataClass("GroupLocation")]
    public class GroupLocation : LocalizableNamePersistedEntity
	{
		/// <summary>
		/// Code of the location. It is null when the group is built with the two-argument
		/// constructor.
		/// </summary>
		private String locationId;

		/// <summary>
		/// Leaves the name and location code unset.
		/// </summary>
		protected GroupLocation()
		{
		}

        /// <summary>
        /// Создает группу c GUID id и кодом в базе locationId
        /// </summary>
        /// <param name="id">GUID</param>
        /// <param name="name">Название</param>
        /// <param name="locationId">Код в базе</param>
		public GroupLocation(Guid id, LocalizableValue name, String locationId)
			: base(id, name)
		{
			this.locationId = locationId;
		}

        /// <summary>
        /// Создает группу с гуидом id
        /// </summary>
        /// <param name="id">GUID</param>
        /// <param name="name">Название</param>
		public GroupLocation(Guid id, LocalizableValue name)
			: base(id, name)
		{
		}


		/// <summary>
		/// Id локации в базе
		/// </summary>
		public String LocationId
		{
			get
			{
				return locationId;
			}
			set
			{
				locationId = value;
			}
		}
	}
}

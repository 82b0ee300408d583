using System;
using System.Linq.Expressions;
using Brarovo.Framework.Data;

using Brarovo.Common.Extensions;

using XmlFormat = Brarovo.Framework.Common.XmlSerialization.XmlFormat;
namespace Brarovo.Data
{
	/// <summary>
	/// Workload of kitchen by cooking places
	/// </summary>
	[DataClass("KitchenWorkloadDto")]
	public class KitchenWorkloadDto
	{
		/// <summary>
		/// Obsolete and unused enum
		/// </summary>
		[Obsolete("Deprecated in Java code")] private CookingPlaceType cookingPlaceType;
		/// <summary>
		/// Cooking place type
		/// </summary>
		private CookingPlaceTypeDto cookingPlaceTypeDto;
		/// <summary>
		/// Kitchen workload
		/// </summary>
		private int kitchenWorkloadInMinutes;
		/// <summary>
		/// Cook count
		/// </summary>
		private int cookCount;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <exception cref="ArgumentNullException"></exception>
		public KitchenWorkloadDto( CookingPlaceTypeDto cookingPlaceTypeDto, int kitchenWorkloadInMinutes, int cookCount )
		{
			// This constructor requires a cooking place type and leaves the obsolete
			// cookingPlaceType at its default.
			if( cookingPlaceTypeDto == null )
				throw new ArgumentNullException( "cookingPlaceTypeDto" );

			this.cookingPlaceTypeDto = cookingPlaceTypeDto;
			this.kitchenWorkloadInMinutes = kitchenWorkloadInMinutes;
			this.cookCount = cookCount;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Uses the properties, so a null CookingPlaceTypeDto from the RPC or four-argument
			// constructor prints as an empty bracket pair.
			return string.Format( "CookCount={0}, CookingPlaceType=[{1}], KitchenWorkloadInMinutes={2}", CookCount, CookingPlaceTypeDto, KitchenWorkloadInMinutes );
		}

		/// <summary>
		/// Do not use directly!!! This constructor exists only for RPC purposes.
		/// </summary>
		protected KitchenWorkloadDto()
		{
		}

		/// <summary>
		/// Initializes an instance of KitchenWorkloadDto.
		/// </summary>
		/// <param name="cookingPlaceType">The obsolete cooking place type.</param>
		/// <param name="cookingPlaceTypeDto">The cooking place type.</param>
		/// <param name="kitchenWorkloadInMinutes">Kitchen workload in minutes.</param>
		/// <param name="cookCount">Cook count.</param>
		public KitchenWorkloadDto(CookingPlaceType cookingPlaceType, CookingPlaceTypeDto cookingPlaceTypeDto, int kitchenWorkloadInMinutes, int cookCount)
		{
			// This overload does no null check, so cookingPlaceTypeDto may be null here, unlike
			// the three-argument constructor.
			this.cookingPlaceType = cookingPlaceType;
			this.cookingPlaceTypeDto = cookingPlaceTypeDto;
			this.kitchenWorkloadInMinutes = kitchenWorkloadInMinutes;
			this.cookCount = cookCount;
		}

		/// <summary>
		/// Obsolete cooking place type.
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		public CookingPlaceType CookingPlaceType
		{
			get { return cookingPlaceType; }
			set { cookingPlaceType = value; }
		}

		/// <summary>
		/// Property of <see cref="CookingPlaceTypeDto"/> class.
		/// </summary>
		public CookingPlaceTypeDto CookingPlaceTypeDto
		{
			get { return cookingPlaceTypeDto; }
			// The setter accepts null, so the non-null rule of the constructor holds only until
			// this is assigned.
			set { cookingPlaceTypeDto = value; }
		}


		/// <summary>
		/// Проперти для получения\записи загрузки кухни в минутах.
		/// </summary>
		public int KitchenWorkloadInMinutes
		{
			get { return kitchenWorkloadInMinutes; }
			set { kitchenWorkloadInMinutes = value; }
		}

		/// <summary>
		/// Проперти для получения\записи количества поваров.
		/// </summary>
		public int CookCount
		{
			get { return cookCount; }
			set { cookCount = value; }
		}
	}
}

namespace Brarovo.CashServer.Cheques
{
	using System;

	using Services.Data;
	using Services.Data.Kitchen;

	/// <summary>
	/// ╘ы рэр лиэъ <see cref="ICookingCompleteSticker"/>.
	/// </summary>
	public sealed class CookingCompleteStickerData
	{
		/// <summary>
		/// ╧юысФр яяыхэр
		/// </summary>
		internal IKitchenOrderItem Item
		{
			// Get-only, so the item is fixed at construction and CookingPlace always reflects that
			// same item's kitchen.
			get;
		}

		/// <summary>
		/// ╙ўрёҐюъ
		/// </summary>
		public IRestaurantSection CookingPlace => this.Item.Kitchen;

		/// <summary>
		/// ╤ющфр╞Ґ Ёхъ ё фрээ√ь■ фыый  ы зф√.
		/// </summary>
		/// <param name="item">╧юысФр яяыхэр</param>
		public CookingCompleteStickerData(IKitchenOrderItem item)
		{
			// Rejecting null here keeps Item non-null for the object's life, so
			// CookingCompleteSticker data readers such as CookingPlace never need their own null
			// check.
			if ( item == null )
				throw new ArgumentNullException( nameof(item) );

			this.Item = item;
		}
	}
}

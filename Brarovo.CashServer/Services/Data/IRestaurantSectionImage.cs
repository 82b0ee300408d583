/*
 * Section-plan object carrying an image id, its bitmap bytes and an existence flag.
 */
using System;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.EntityBuilders.Restaurant;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRestaurantSectionImage : IRestaurantSectionObject
	{
		Guid ImageId { get; }
		byte[] Bitmap { get; }
		bool IsImageExist { get; }
		void UpdateImage();
	}
}

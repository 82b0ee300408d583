/*
 * Mutable position (X, Y, Z), rotation angle and size of a section-plan object.
 */
namespace Brarovo.CashServer.Services.Data
{
	public interface IRestaurantSectionObject
	{
		int X { get; set; }
		int Y { get; set; }
		int Z { get; set; }
		double Angle { get; set; }
		int Width { get; set; }
		int Height { get; set; }
	}
}

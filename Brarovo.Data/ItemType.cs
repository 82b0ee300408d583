using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Формы изображения объекта схемы
	/// </summary> 
	[DataClass("ItemType")]
    public enum ItemType
    {
		/// <summary>Прямоугольник</summary> 
		RECATNGLE = 0,
		/// <summary>Круг</summary> 
		ROUND = 1,
		/// <summary>Овал</summary> 
		OVAL = 2,
	}
}

namespace Brarovo.Data
{
	/// <summary>
	/// Класс для представления товара (позиции) акта об установлении фактов отсутствия товара на складе 
	/// </summary>
	[Brarovo.Framework.Data.DataClass("EgaisMarkUnFixItem")]
	public class EgaisMarkUnFixItem : Brarovo.Data.EgaisAbstractMarkDocumentItem
	{
	
	
		/// <summary>
		/// Создает экземпляр класса EgaisMarkUnFixItem. <para />
		/// 
		/// <strong> Warning!!! </strong>Although this constructor is public, it is advisable not to call it in C# code,
		/// because it is intended for RPC purposes only.
		/// </summary>
		[System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because it i" +
			"s intended for RPC purposes only.")]
		public EgaisMarkUnFixItem()
		{
		}
	
		/// <summary>
		/// Passes every argument straight to the base item constructor and adds no state of its
		/// own, so all validation and defaults for these arguments live in the base class.
		/// </summary>
		public EgaisMarkUnFixItem(System.Guid id, int num, Brarovo.Data.Product supplierProduct, Brarovo.Data.MeasureUnit amountUnit, System.Nullable<System.Guid> containerId, Brarovo.Data.EgaisProductInfo productInfo, string bRegId)
			: base(id, num, supplierProduct, amountUnit, containerId, productInfo, bRegId)
		{
		}
		
		/// <summary>
		/// Short form for an item known only by its product info and bRegId; number, products, unit
		/// and container are left to the base defaults.
		/// </summary>
		public EgaisMarkUnFixItem(System.Guid id, Brarovo.Data.EgaisProductInfo productInfo, string bRegId)
			: base(id, productInfo, bRegId)
		{
		}
	}
}

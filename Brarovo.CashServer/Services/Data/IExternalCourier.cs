namespace Brarovo.CashServer.Services.Data
{
   
    /// <summary>
    /// Содержит информацию о внешнем курьере
    /// </summary>
public interface IExternalCourier
	{
	       
        /// <summary>
        /// Возвращает имя курьера.
        /// </summary>
        string Name { get; }       

        /// <summary>
        /// Возвращает телефон курьера
        /// </summary>
        string Phone { get; }

		/// <summary>
		/// Возвращает комментарий к номеру телефона курьера
		/// </summary>
		string Comment { get; }
	}
}

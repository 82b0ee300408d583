using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

	/// <summary>
	///   Настройки логистики. Этот объект не предназначен для создания и удаления -
	///   он в системе в единственном экземпляре.
	/// </summary>
	[DataClass("LogisticsSettings")]
	[RootEntity]
	public class LogisticsSettings : PersistedEntity {

		/// <summary>
		///   Пользователь может выключить логистику.
		/// </summary>
		[HasDefaultValue]
		private bool isEnabled;

		/// <summary>
		///   Максимальный вес учитываемый при разносе по курьерам.
		/// </summary>
		[HasDefaultValue]
		private int maxCourierWeight = 2;

		/// <summary>
		///   Время разгрузки заказа. Это время, которое курьер тратит, чтобы
		///   выгрузить пришедший к нему заказ.
		/// </summary>
		[HasDefaultValue]
		private int orderUnloadingTimeInMinute = 10;

		/// <summary>
		///   Время максимального опоздания. Это максимальное время на которое
		///   заказ может быть доставлен дольше чем системой предсказано.
		/// </summary>
		[HasDefaultValue]
		private int maximumTimeDelayInMinute = 10;

		/// <summary>
		///   Стратегия распределения при невозможности выполнения условий
		///   по времени и весу.
		/// </summary>
		private Strategy exceedingStrategy;

		/// <summary>
		///   Печатать ли лист маршрута курьера.
		/// </summary>
		[HasDefaultValue]
		private bool printCourierRouteList = true;

		/// <summary>
		///   Does not create a new high-level instance
		/// </summary>
		protected LogisticsSettings() {
		}

		/// <summary>
		///   Created just a new instance
		/// </summary>
		public LogisticsSettings( System.Guid id, bool usePredictedTime ) : base(id) {
			// This constructor sets only usePredictedTime. Every other setting keeps its field
			// initializer: logistics disabled, weight 2, unloading 10 minutes, delay 10 minutes,
			// route list printed.
			this.usePredictedTime = usePredictedTime;
		}

		/// <summary>
		///   <para>Constructs a new persisted object.</para>
		///   To persist an object, call its <c>Persist()</c> instance method.
		/// </summary>
		/// <param name="id">Entity's identifier</param> 
		public LogisticsSettings( System.Guid id ) : base(id) {
		}

		/// <summary>
		///   <para>If checked logistics enabled</para>
		/// </summary>
		/// <remarks langs="cs">
		///   Пользователь может выключить логистику.
		/// </remarks>
		public bool IsEnabled{
			// Off by default because the field has no initializer, so a new settings object leaves
			// logistics switched off until it is turned on.
			get {
				return isEnabled;
			}
			set {
				isEnabled = value;
			}
		}

		/// <summary>
		///   <para>Maximal weight</para>
		/// </summary>
		/// <remarks langs="cs">
		///   Максимальный вес учитываемый при разносе по курьерам.
		/// </remarks>
		public int MaxCourierWeight{
			// Defaults to 2. The setter accepts any int, including zero or negative values.
			get {
				return maxCourierWeight;
			}
			set {
				maxCourierWeight = value;
			}
		}

		/// <summary>
		///   <para>Time of unloading</para>
		/// </summary>
		/// <remarks langs="cs">
		///   Время разгрузки заказа. Это время, которое курьер тратит, чтобы
		///   выгрузить пришедший к нему заказ.
		/// </remarks>
		public int OrderUnloadingTimeInMinute{
			// Defaults to 10 minutes per order. For example, a route with 3 orders adds 3 × 10 =
			// 30 minutes of unloading.
			get {
				return orderUnloadingTimeInMinute;
			}
			set {
				orderUnloadingTimeInMinute = value;
			}
		}

		/// <summary>
		///   <para>Maximum delayed time</para>
		/// </summary>
		/// <remarks langs="cs">
		///   Время максимального опоздания. Это максимальное время на которое
		///   заказ может быть доставлен дольше чем системой предсказано.
		/// </remarks>
		public int MaximumTimeDelayInMinute{
			// Defaults to 10 minutes. It is the allowed lateness beyond the predicted time, so a
			// 40-minute prediction may end at up to 50 minutes.
			get {
				return maximumTimeDelayInMinute;
			}
			set {
				maximumTimeDelayInMinute = value;
			}
		}

		/// <summary>
		///   <para>Strategy of the exceeding conditions</para>
		/// </summary>
		/// <remarks langs="cs">
		///   Стратегия распределения при невозможности выполнения условий
		///   по времени и весу.
		/// </remarks>
		public Strategy ExceedingStrategy{
			// Has no initializer and no default attribute, so it stays null until assigned; it is
			// not Strategy.DEFAULT on its own.
			get {
				return exceedingStrategy;
			}
			set {
				exceedingStrategy = value;
			}
		}

		/// <summary>
		///   <para>Print flag</para>
		/// </summary>
		/// <remarks langs="cs">
		///   Печатать ли лист маршрута курьера.
		/// </remarks>
		public bool PrintCourierRouteList{
			// Unlike the other flags, this one defaults to true.
			get {
				return printCourierRouteList;
			}
			set {
				printCourierRouteList = value;
			}
		}

		/// <summary>
		///   <para>Forbid auto printing of service if no free couriers</para>
		/// </summary>
		/// <remarks langs="cs">
		///   Запретить автоматическую печать, если нет свободных курьеров
		/// </remarks>
		[HasDefaultValue]
		private bool forbidAutoServicePrintIfNoFreeCouriers;

		/// <summary>
		///   Запретить автоматическую печать, если нет свободных курьеров
		/// </summary>
		public bool ForbidAutoServicePrintIfNoFreeCouriers{
			// Defaults to false, so auto-printing is not forbidden unless this is set.
			get {
				return forbidAutoServicePrintIfNoFreeCouriers;
			}
			set {
				forbidAutoServicePrintIfNoFreeCouriers = value;
			}
		}

		/// <summary>
		///   Настройки логистики
		/// </summary>
		private System.Collections.Generic.ICollection<LogisticsSettingsItem> logisticsSettingsItems;
		/// <summary>
		///   Настройки логистики
		/// </summary>
		public System.Collections.Generic.ICollection<LogisticsSettingsItem> LogisticsSettingsItems{
			// Not initialized here, so it can be null. Callers must check before enumerating.
			get{
				return logisticsSettingsItems;
			}
			set{
				logisticsSettingsItems = value;
			}
		}

		/// <summary>
		///   Сотрудники, исключенные из распределения заказов по курьерам.
		/// </summary>
		private System.Collections.Generic.ICollection<User> usersExcludedFromDistribution;
		/// <summary>
		///   Сотрудники, исключенные из распределения заказов по курьерам.
		/// </summary>
		public System.Collections.Generic.ICollection<User> UsersExcludedFromDistribution{
			// Null until assigned. An empty collection means no employee is excluded.
			get{
				return usersExcludedFromDistribution;
			}
			set{
				usersExcludedFromDistribution = value;
			}
		}

		/// <summary>
		///   Время использования расчета времени прибытия до точки доставки на бэке.
		/// </summary>
		private bool usePredictedTime;
		/// <summary>
		///   Время использования расчета времени прибытия до точки доставки на бэке.
		/// </summary>
		public bool UsePredictedTime{
			// Set only through the two-argument constructor or this setter; otherwise false.
			get{
				return usePredictedTime;
			}
			set{
				usePredictedTime = value;
			}
		}
	}
}

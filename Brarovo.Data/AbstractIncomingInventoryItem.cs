using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Абстрактная позиция входящего документа инвентаризации
	/// </summary>
	[DataClass("AbstractIncomingInventoryItem")]
	public class AbstractIncomingInventoryItem : AbstractProductDocumentItem, WithProducer
	{
		/// <summary>
		/// Номер пересчета
		/// </summary>
		private int? recalculationNumber;
		public int? RecalculationNumber
		{
			get { return this.recalculationNumber; }
			set { this.recalculationNumber = value; }
		}

		/// <summary>
		/// Наименование контейнера
		/// </summary>
		private string containerName;
		public string ContainerName
		{
			get { return this.containerName; }
			set { this.containerName = value; }
		}

		/// <summary>
		/// Id контейнера
		/// </summary>
		private Guid? containerId;
		public Guid? ContainerId
		{
			get { return this.containerId; }
			set { this.containerId = value; }
		}

		/// <summary>
		/// Ед. изм.
		/// </summary>
		private MeasureUnit unit;
		public MeasureUnit Unit
		{
			get { return this.unit; }
			set { this.unit = value; }
		}

		/// <summary>
		/// Кол-во
		/// </summary>
		private decimal? count;
		public decimal? Count
		{
			get { return this.count; }
			set { this.count = value; }
		}

		/// <summary>
		/// Фактический вес единицы товара
		/// </summary>
		private decimal? countGross;
		public decimal? CountGross
		{
			get { return this.countGross; }
			set { this.countGross = value; }
		}

		/// <summary>
		/// Вес тары
		/// </summary>
		private decimal? containerCount;
		public decimal? ContainerCount
		{
			get { return this.containerCount; }
			set { this.containerCount = value; }
		}

		/// <summary>
		/// Исправленный размер
		/// </summary>
		private ProductSize productSize;
		public ProductSize ProductSize
		{
			get { return this.productSize; }
			set { this.productSize = value; }
		}

		/// <summary>
		/// Актуальное фактическое кол-во товара
		/// </summary>
		private decimal? currentActualAmount;
		public decimal? CurrentActualAmount
		{
			get { return this.currentActualAmount; }
			set { this.currentActualAmount = value; }
		}

		/// <summary>
		/// Оборот
		/// </summary>
		private decimal? turnover;
		public decimal? Turnover
		{
			get { return this.turnover; }
			set { this.turnover = value; }
		}

		/// <summary>
		/// Дата пересчета
		/// </summary>
		private DateTime? recalculationDate;
		public DateTime? RecalculationDate
		{
			get { return this.recalculationDate; }
			set { this.recalculationDate = value; }
		}

		/// <summary>
		/// Исправленный сотрудник, который произвел последний пересчет
		/// </summary>
		private User producer;
		public User Producer
		{
			get { return this.producer; }
			set { this.producer = value; }
		}

		/// <summary>
		/// Комментарий
		/// </summary>
		private string comment;
		public string Comment
		{
			get { return this.comment; }
			set { this.comment = value; }
		}

		/// <summary>
		/// Статус
		/// </summary>
		private InventoryItemStatus status;
		public InventoryItemStatus Status
		{
			get { return this.status; }
			set { this.status = value; }
		}

		/// <summary>
		/// Признак разукомплектации
		/// </summary>
		[HasDefaultValue]
		private bool isDisassembled;
		/// <summary>
		/// A plain bool defaulting to false, so it can never be null.
		/// </summary>
		public bool IsDisassembled
		{
			get { return this.isDisassembled; }
			set { this.isDisassembled = value; }
		}

		/// <summary>
		/// Constructor for Hibernate subclasses only
		/// </summary>
		protected AbstractIncomingInventoryItem()
		{}

		/// <summary>
		/// Container, size, actual amount, turnover, recalculation date and producer are not set
		/// here and stay null until assigned.
		/// </summary>
		public AbstractIncomingInventoryItem(Guid id, int num, Product product, decimal amount, int? recalculationNumber, MeasureUnit unit, decimal? count, decimal? countGross, decimal? containerCount, string comment, InventoryItemStatus status) : base(id, num, product, amount)
		{
			this.recalculationNumber = recalculationNumber;
			this.unit = unit;
			this.count = count;
			this.countGross = countGross;
			this.containerCount = containerCount;
			this.comment = comment;
			this.status = status;
		}

		/// <summary>
		/// Only identity, product and amount are set; every other field keeps its default.
		/// </summary>
		public AbstractIncomingInventoryItem(Guid id, Product product, decimal amount) : base(id, product, amount) {}
	}
}

using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.CommonClasses;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework;

namespace Brarovo.Data
{
	// Repeats of the classes built from Brarovo.Data/EgaisIntConstants.cs, EgaisTimeConstants.cs,
	// EgaisMarkFirstPartialWriteoffInfo.cs and EgaisMarkFirstPartialWriteoffInfoKey.cs (same members), so they stay out of the build.
#if REPEAT_OF_008_EGAIS_CONSTANTS
	/// <summary>
	/// Enum-like class: the only instances are the static fields below, so instances can be
	/// compared by reference. A new constant must be added to the fields, to Parse and to VALUES,
	/// or it will not round-trip by name.
	/// </summary>
	[DataClass("EgaisIntConstants")]
	[EnumClass]
	public class EgaisIntConstants
	{
		private readonly int value;
		private readonly string __value;

		private EgaisIntConstants(string _value, int value)
		{
			this.__value = _value;
			this.value = value;
		}

		/// <summary>
		/// Maps a constant's name, as returned by ToString, back to the shared instance. Any other
		/// string, including an empty one, throws ArgumentException, and a null throws too because
		/// no case matches.
		/// </summary>
		public static EgaisIntConstants Parse(string value)
		{
			switch (value)
			{
			case "DEFAULT_MARK_KEEP_DAYS": return DEFAULT_MARK_KEEP_DAYS;
			case "MAX_MARK_KEEP_DAYS": return MAX_MARK_KEEP_DAYS;
			default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		/// <summary>
		/// Builds a new array on every read, so callers may change the returned array without
		/// affecting the constants.
		/// </summary>
		public static EgaisIntConstants[] VALUES => new EgaisIntConstants[]
			{
				DEFAULT_MARK_KEEP_DAYS,
				MAX_MARK_KEEP_DAYS
			};

		/// <summary>
		/// Static fields are initialized in textual order, after VALUES in source, but VALUES is a
		/// property evaluated on access, so it never sees these fields still null.
		/// </summary>
		public static readonly EgaisIntConstants DEFAULT_MARK_KEEP_DAYS = new EgaisIntConstants("DEFAULT_MARK_KEEP_DAYS", 14);
		/// <summary>
		/// Upper bound in days that pairs with the 14-day default above; the two are kept as one
		/// set of named constants rather than literals.
		/// </summary>
		public static readonly EgaisIntConstants MAX_MARK_KEEP_DAYS = new EgaisIntConstants("MAX_MARK_KEEP_DAYS", 100);

		/// <summary>
		/// The name the constant was created with; Parse accepts exactly this string.
		/// </summary>
		public string _Value { get { return __value; } }

		public override string ToString()
		{
			return __value;
		}

		public int Value { get { return value; } }
	}

	/// <summary>
	/// Same enum-like pattern as EgaisIntConstants, holding a TimeSpan instead of an int.
	/// </summary>
	[DataClass("EgaisTimeConstants")]
	[EnumClass]
	public class EgaisTimeConstants
	{
		private readonly TimeSpan time;
		private readonly string __value;

		private EgaisTimeConstants(string _value, TimeSpan time)
		{
			this.__value = _value;
			this.time = time;
		}

		/// <summary>
		/// Only "DEFAULT_STOP_UPDATING_TIME" is accepted; any other value throws ArgumentException.
		/// </summary>
		public static EgaisTimeConstants Parse(string value)
		{
			switch (value)
			{
			case "DEFAULT_STOP_UPDATING_TIME": return DEFAULT_STOP_UPDATING_TIME;
			default: throw new ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static EgaisTimeConstants[] VALUES => new EgaisTimeConstants[]
			{
				DEFAULT_STOP_UPDATING_TIME
			};

		/// <summary>
		/// The TimeSpan is produced by the project's XML serializer, so the literal must stay in
		/// the format that serializer reads. Here it yields 8 hours, that is 08:00:00.
		/// </summary>
		public static readonly EgaisTimeConstants DEFAULT_STOP_UPDATING_TIME = new EgaisTimeConstants("DEFAULT_STOP_UPDATING_TIME", Serializer.Deserialize<TimeSpan>("<r>08:00:00.000</r>", false));

		public string _Value { get { return __value; } }

		public override string ToString()
		{
			return __value;
		}

		public TimeSpan Time { get { return time; } }
	}

	/// <summary>
	/// Акт частичного списания первой марки в бутылке (по ШК общей тары)
	/// </summary>
	[DataClass("EgaisMarkFirstPartialWriteoffInfo")]
	public class EgaisMarkFirstPartialWriteoffInfo : CachedEntity
	{
		/// <summary>
		/// Ключ записи в таблице
		/// </summary>
		[NotNullField]
		private EgaisMarkFirstPartialWriteoffInfoKey key;

		/// <summary>
		/// Тип документа определяем только два значения (WBRegID, XRegID)
		/// </summary>
		[NotNullField]
		private EgaisDocumentTypes documentType;

		/// <summary>
		/// Id документа (WayBill WayBillAct)
		/// </summary>
		private Guid documentId;
		/// <summary>
		/// Id строки в документе (WayBillPosition, WayBillActP)
		/// </summary>
		private Guid documentItemId;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisMarkFirstPartialWriteoffInfo() { }
		/// <summary>
		/// documentType is not checked for null here, although the property setter rejects null;
		/// the constructor stores whatever it is given.
		/// </summary>
		public EgaisMarkFirstPartialWriteoffInfo(Guid id, EgaisMarkFirstPartialWriteoffInfoKey key, EgaisDocumentTypes documentType, Guid documentId, Guid documentItemId)
			: base(id)
		{
			this.key = key;
			this.documentType = documentType;
			this.documentId = documentId;
			this.documentItemId = documentItemId;
		}

		/// <summary>
		/// The setter enforces the NotNullField rule on key. The constructor bypasses this check.
		/// </summary>
		public EgaisMarkFirstPartialWriteoffInfoKey Key
		{
			get { return key; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				key = value;
			}
		}

		public EgaisDocumentTypes DocumentType
		{
			get { return documentType; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				documentType = value;
			}
		}

		public Guid DocumentId { get { return documentId; } set { documentId = value; } }

		public Guid DocumentItemId { get { return documentItemId; } set { documentItemId = value; } }
	}

	/// <summary>
	/// Composite key for a first partial write-off: one mark within one position (BRegId) of one
	/// source act (SourceRarId).
	/// </summary>
	[DataClass("EgaisMarkFirstPartialWriteoffInfoKey")]
	public class EgaisMarkFirstPartialWriteoffInfoKey
	{
		[NotNullField]
		private EgaisMark egaisMark;

		[NotNullField, HasDefaultValue]
		private string sourceRarId = "";

		[NotNullField, HasDefaultValue]
		private string bRegId = "";

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisMarkFirstPartialWriteoffInfoKey() { }

		/// <param name="egaisMark">Марка</param>
		/// <param name="sourceRarId">ID Акта (владеющего марки)</param>
		/// <param name="bRegId">ID позиции в документе</param>
		public EgaisMarkFirstPartialWriteoffInfoKey(string sourceRarId, string bRegId, EgaisMark egaisMark)
		{
			// The constructor assigns the parameters directly, so a null passed here replaces the
			// "" defaults without the null check the setters perform.
			this.sourceRarId = sourceRarId;
			this.bRegId = bRegId;
			this.egaisMark = egaisMark;
		}

		/// <summary>
		/// Id документа (ВНТ, ФУ), содержащего списание
		/// </summary>
		public string SourceRarId
		{
			get { return sourceRarId; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				sourceRarId = value;
			}
		}

		/// <summary>
		/// Id позиции в документе
		/// </summary>
		public string BRegId
		{
			get { return bRegId; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				bRegId = value;
			}
		}
		//xml:"Mark" // очищенная ЕГАИС марка
		public EgaisMark EgaisMark
		{
			get { return egaisMark; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				egaisMark = value;
			}
		}
	}

#endif
	/// <summary>
	/// Основная информация о марке с ее состоянием.
	/// </summary>
	[DataClass("EgaisMarkState")]
	public class EgaisMarkState : CachedEntity
	{
		/// <summary>
		/// Ключ записи в таблице
		/// </summary>
		[NotNullField]
		private EgaisMarkTableItemKey key;

		/// <summary>
		/// Содержит в сериализованном виде информацию о марке (example.sql -> EgaisMark, то что приходит от Rest.Web-а в поисковом запросе)
		/// </summary>
		private string egaisMarkFields;

		/// <summary>
		/// Срок действия - определяет актуальность информации:
		/// информация берется из последнего поискового запроса (не путать с запросом содержимого)
		/// </summary>
		private DateTime dateTo;

		/// <summary>
		/// Количество дней до истечения срока действия:
		///		0 - марка не истекает; &lt; 0 - марка просрочена;
		///		&gt; 0 - не являеться следующим (?) документом, т.к. марки только в Product, UTM, StorageRegister.
		/// </summary>
		private int markCount;

		/// <summary>
		/// Остаток объема продукции в марке:
		///		Отсутствует - когда нет информации (например для просроченной марки, товар уже списан);
		///		&lt;=0 - все списано;
		///		&gt;0 - осталься доступная к продаже продукция.
		/// </summary>
		private Nullable<int> volumeRemained;

		/// <summary>
		/// Код алкогольной продукции
		/// </summary>
		private string alcCode;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisMarkState() { }
		/// <summary>
		/// Full constructor that records the validity day count together with the date; the other
		/// constructor leaves markCount at 0.
		/// </summary>
		public EgaisMarkState(Guid id, EgaisMarkTableItemKey key, DateTime dateTo, int markCount)
			: base(id)
		{
			this.key = key;
			this.dateTo = dateTo;
			// Per the markCount field's comment, 0 means the mark does not expire, so leaving it
			// unset is not neutral.
			this.markCount = markCount;
		}

		// Если markCount не нужно устанавливать
		public EgaisMarkState(Guid id, EgaisMarkTableItemKey key, DateTime dateTo)
			: base(id)
		{
			// markCount stays at its default of 0 here.
			this.key = key;
			this.dateTo = dateTo;
		}

		public EgaisMarkTableItemKey Key
		{
			get { return key; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				key = value;
			}
		}

		public string EgaisMarkFields
		{
			get { return egaisMarkFields; }
			set
			{
				egaisMarkFields = value;
			}
		}

		public DateTime DateTo { get { return dateTo; } set { dateTo = value; } }

		public int MarkCount { get { return markCount; } set { markCount = value; } }

		/// <summary>
		/// Null means no remaining-volume information is known. This is not the same as 0, which
		/// means everything has been written off.
		/// </summary>
		public Nullable<int> VolumeRemained
		{
			get { return volumeRemained; }
			set
			{
				volumeRemained = value;
			}
		}

		public string AlcCode
		{
			get { return alcCode; }
			set
			{
				alcCode = value;
			}
		}
	}

	/// <summary>
	/// Результат запроса обновления кэша марок, получаемый из дата-сервиса при обновлении.
	/// </summary>
	[DataClass("EgaisMarkStateUpdate")]
	public class EgaisMarkStateUpdate
	{
		/// <summary>
		/// When true, the markStates list is the complete set; when false, it is a change set up to
		/// revisionTo.
		/// </summary>
		private bool fullUpdate;
		private int revisionTo;

		/// <summary>
		/// Readonly and initialized here, so MarkStates is never null, even after the protected
		/// parameterless constructor. Callers fill the list in place.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly List<EgaisMarkState> markStates = new List<EgaisMarkState>();

		protected EgaisMarkStateUpdate() { }

		public EgaisMarkStateUpdate(bool fullUpdate, int revisionTo)
		{
			this.fullUpdate = fullUpdate;
			this.revisionTo = revisionTo;
		}

		public bool FullUpdate
		{
			get { return fullUpdate; }
			set { fullUpdate = value; }
		}

		public int RevisionTo
		{
			get { return revisionTo; }
			set { revisionTo = value; }
		}

		/// <summary>
		/// Exposes the live list with no setter; additions go straight into this update.
		/// </summary>
		public List<EgaisMarkState> MarkStates { get { return markStates; } }
	}

	/// <summary>
	/// Основной класс, описывающий основную информацию о АП, связанную с временем действия (по ШК).
	/// </summary>
	[DataClass("EgaisMarkTableItem")]
	public class EgaisMarkTableItem : AbstractKeyedTimeTableItem
	{
		/// <summary>
		/// Ключ записи в таблице
		/// </summary>
		[NotNullField]
		private EgaisMarkTableItemKey key;

		/// <summary>
		/// Содержит в сериализованном виде информацию о марке (example.sql -> EgaisMark, то что приходит от Rest.Web-а в поисковом запросе)
		/// </summary>
		private string egaisMarkFields;

		/// <summary>
		/// Окончание действия марки. Информация о сроке действия марки, время подачи.
		/// </summary>
		private DateTime dateToLimit;

		/// <summary>
		/// Информация о колличестве дней сколько будет действовать марка (0 - бессрочно; &lt; 0 - просрочено; остальное - количество дней по марке [чаще всего 14 дней])
		/// </summary>
		private int markCount;

		/// <summary>
		/// Объем продукции в марке:
		///		Отсутствует - может быть для просроченной марки, дата-сайту товар уже продан и нет информации (старая версия);
		///		&lt;=0 - все списано;
		///		&gt;0 - доступная к продаже продукция.
		/// </summary>
		private Nullable<int> deltaVolume;

		/// <summary>
		/// Тип документа определяем только два значения (WBRegID, XRegID)
		/// </summary>
		[NotNullField]
		private EgaisDocumentTypes documentType;

		/// <summary>
		/// Id документа (WayBill, FB)
		/// </summary>
		private Guid documentId;
		/// <summary>
		/// Id строки (итема) в документе (WayBillPosition, FBItem)
		/// </summary>
		private Guid documentItemId;
		/// <summary>
		/// Номер документа (<see cref="ExternalDocument.Number"/>)
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string documentNumber = "";
		/// <summary>
		/// Номер строки (итема) документа (<see cref="ExternalDocumentItem.Num"/>)
		/// </summary>
		[HasDefaultValue]
		private int documentItemNumber = 1;

		/// <summary>
		/// Внутренний Id ЕГАИС для документа
		/// </summary>
		private string documentRegId;

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisMarkTableItem() { }
		/// <summary>
		/// Full constructor. documentNumber and documentItemNumber are not parameters, so they keep
		/// their defaults of "" and 1 unless set afterwards.
		/// </summary>
		public EgaisMarkTableItem(Guid id, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, EgaisMarkTableItemKey key, DateTime dateToLimit, int markCount, EgaisDocumentTypes documentType, Guid documentId, Guid documentItemId, string documentRegId)
			: base(id, dateFrom, dateTo)
		{
			this.key = key;
			this.dateToLimit = dateToLimit;
			this.markCount = markCount;
			this.documentType = documentType;
			this.documentId = documentId;
			this.documentItemId = documentItemId;
			this.documentRegId = documentRegId;
		}

		/// <summary>
		/// Short constructor: the validity interval comes from base(id), markCount stays 0 (no
		/// expiry, per the field comment), and documentRegId stays null.
		/// </summary>
		public EgaisMarkTableItem(Guid id, EgaisMarkTableItemKey key, DateTime dateToLimit, EgaisDocumentTypes documentType, Guid documentId, Guid documentItemId)
			: base(id)
		{
			this.key = key;
			this.dateToLimit = dateToLimit;
			this.documentType = documentType;
			this.documentId = documentId;
			this.documentItemId = documentItemId;
		}

		public EgaisMarkTableItemKey Key
		{
			get { return key; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				key = value;
			}
		}

		public string EgaisMarkFields
		{
			get { return egaisMarkFields; }
			set
			{
				egaisMarkFields = value;
			}
		}

		public DateTime DateToLimit { get { return dateToLimit; } set { dateToLimit = value; } }

		public int MarkCount { get { return markCount; } set { markCount = value; } }

		/// <summary>
		/// Null means no volume information; a value of 0 or less means fully written off, and a
		/// positive value is volume still available for sale.
		/// </summary>
		public Nullable<int> DeltaVolume
		{
			get { return deltaVolume; }
			set
			{
				deltaVolume = value;
			}
		}

		public EgaisDocumentTypes DocumentType
		{
			get { return documentType; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				documentType = value;
			}
		}

		public Guid DocumentId { get { return documentId; } set { documentId = value; } }

		public Guid DocumentItemId { get { return documentItemId; } set { documentItemId = value; } }

		public string DocumentNumber
		{
			get { return documentNumber; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				documentNumber = value;
			}
		}

		/// <summary>
		/// Defaults to 1, not 0, when the value is absent.
		/// </summary>
		public int DocumentItemNumber { get { return documentItemNumber; } set { documentItemNumber = value; } }

		public string DocumentRegId
		{
			get { return documentRegId; }
			set
			{
				documentRegId = value;
			}
		}
	}

	/// <summary>
	/// Базовый ключ для идентификации записей по АП.
	/// </summary>
	[DataClass("EgaisMarkTableItemKey")]
	public class EgaisMarkTableItemKey
	{
		/// <summary>
		/// Marking [AP] mark on packing (alcocode&amp;alccode&amp;amount&amp;crc8) ([S][M]).
		/// </summary>
		private EgaisMark egaisMark;

		/// <summary>
		/// Id from invice (WB_REGID, FB documents[list of marks]) [/p]
		/// Принимает значение поля [S]: <see cref="EgaisMark.SourceRarId"/>, <see cref="EgaisMark.BRegId"/> (<see cref="EgaisInvoiceMark"/>) [/p]
		/// В <see cref="EgaisMark.SourceRarId"/> может содержать <see cref="EgaisMark.SourceRarId"/> или <see cref="EgaisMark.AlcRestRarId"/>, <see cref="EgaisMark.AlcRestRarIdWithOpenStatus"/> (<see cref="EgaisMark"/>)
		/// </summary> 
		[NotNullField, HasDefaultValue]
		private string sourceRarId = "";

		/// <summary>
		/// Id item from invoice (AP_REGID, FB_NUMBER)
		/// В <see cref="EgaisMark.SourceRarId"/> может содержать <see cref="EgaisMark.SourceRarId"/> или <see cref="EgaisMark.AlcRestRarId"/> (<see cref="EgaisInvoiceMark"/>)
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string bRegId = "";

		/// <summary>
		/// Default constructor
		/// </summary>
		protected EgaisMarkTableItemKey() { }
		/// <summary>
		/// egaisMark is not NotNull in this key, unlike in EgaisMarkFirstPartialWriteoffInfoKey, so
		/// the two-argument constructor below can leave it null.
		/// </summary>
		public EgaisMarkTableItemKey(string sourceRarId, string bRegId, EgaisMark egaisMark)
		{
			this.sourceRarId = sourceRarId;
			this.bRegId = bRegId;
			this.egaisMark = egaisMark;
		}

		/// <summary>
		/// Key without a mark; EgaisMark remains null.
		/// </summary>
		public EgaisMarkTableItemKey(string sourceRarId, string bRegId)
		{
			this.sourceRarId = sourceRarId;
			this.bRegId = bRegId;
		}
		/// <summary>
		/// Marking [AP] mark on packing (alcocode&amp;alccode&amp;amount&amp;crc8) ([S][M]). 
		/// </summary>
		public EgaisMark EgaisMark
		{
			get { return egaisMark; }
			set
			{
				// No null check here, unlike SourceRarId and BRegId, because egaisMark carries no
				// NotNullField attribute.
				egaisMark = value;
			}
		}

		/// <summary>
		/// Id from invice (WB_REGID, FB documents[list of marks]) [/p]
		/// Принимает значение поля [S]
		/// </summary>
		public string SourceRarId
		{
			get { return sourceRarId; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				sourceRarId = value;
			}
		}

		/// <summary>
		/// Id item from invoice (AP_REGID, FB_NUMBER)
		/// </summary>
		public string BRegId
		{
			get { return bRegId; }
			set
			{
				if (value == null) { throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); }
				bRegId = value;
			}
		}
	}
}

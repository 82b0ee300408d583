using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data {
	/// <summary>
	/// Соответствие плагинов типов оплаты и драйверов банковских карт скрипту сервера.
	/// </summary>
	[RootEntity, DataClass( "PulsarMapping" )]
	public class PulsarMapping : CardProcessingMapping {
		/// <summary>
		/// Соответствия между плагинами платежных систем и их обработчиками.
		/// </summary>
		[NotNullField]
		private CardSystemMapping cardSystemMapping;

		/// <summary>
		/// Protected so that only the serializer and subclasses build an empty mapping; that path
		/// can leave the NotNull field null.
		/// </summary>
		protected PulsarMapping() {
		}

		/// <summary>
		/// The constructor stores cardSystemMapping without the null check that the setter makes.
		/// </summary>
		public PulsarMapping( Guid id, LocalizableValue name, CardSystemMapping cardSystemMapping )
			: base( id, name ) {
			this.cardSystemMapping = cardSystemMapping;
		}

		/// <summary>
		/// Соответствия между плагинами платежных систем и их обработчиками.
		/// </summary>
		public CardSystemMapping CardSystemMapping {
			get {
				return cardSystemMapping;
			}
			set {
				// Keeps the NotNull rule for writes through the property; a null assignment throws
				// ArgumentNullException and the old value stays.
				if( value == null ) {
					throw new ArgumentNullException( "value",
					                                 "Unable to assign null to property marked as " + "NotNull" );
				}
				cardSystemMapping = value;
			}
		}
	}
}

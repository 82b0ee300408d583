/*
 * Holds a card's slip string and derives a short display form from it.
 */
using System;
using Brarovo.Framework.Data;
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.Data
{
	/** Класс, описывающий карту, какие у нее поля...*/
	[DataClass( "Card" )]
	public class Card
	{
		string slip;

		public string Slip
		{
			get
			{
				return slip;
			}

			set
			{
				slip = value;
			}
		}

		public string SlipText
		{
			get
			{
				// Returns the last three characters: "123456" gives "456", "12" stays "12", and
				// null gives an empty string.
				string slip = Slip;
				if( slip == null )
					return String.Empty;
				if( slip.Length <= 3 )
					return slip;
				return slip.Substring( slip.Length - 3 );
			}
		}

		[Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
		public Card()
		{}

		[SuppressMessage( "Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors" )]
		public Card( String slip )
		{
			this.slip = slip;
		}
	}
}

/*
 * Holds the date and user of a recorded operation. Neither property checks its value, so both stay
 * null after the parameterless constructor until they are assigned.
 */
using Brarovo.Framework.Data;
using System;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	[DataClass(VocabTypes.OperationInfo)]
	public class OperationInfo
	{
		private DateTime? date;
		private User user;

		public DateTime? Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
			}
		}
		
		/// <summary>
		/// Операционист, последним совершавший операции.
		/// </summary>
		public User User
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}

		public OperationInfo()
		{
		}
	}
}

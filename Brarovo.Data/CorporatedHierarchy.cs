/*
 * Groups a corporation, a legal entity and a department into one data object. All three references
 * are plain settable fields with no null checks, so any of them may be left unset.
 */
using Brarovo.Framework.Data;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	[DataClass(VocabTypes.CorporatedHierarchy)]
	public class CorporatedHierarchy
	{
		private Corporation corporation;
		private JurPerson jurPerson;
		private DepartmentEntity department;

		/// <summary>
		/// Корпорация.
		/// </summary>
		public Corporation Corporation
		{
			get
			{
				return corporation;
			}
			set
			{
				corporation = value;
			}
		}
		
		/// <summary>
		/// Юр. лицо.
		/// </summary>
		public JurPerson JurPerson
		{
			get
			{
				return jurPerson;
			}
			set
			{
				jurPerson = value;
			}
		}
		
		/// <summary>
		/// Подразделение.
		/// </summary>
		public DepartmentEntity Department
		{
			get
			{
				return department;
			}
			set
			{
				department = value;
			}
		}

		/// <summary>
		/// Leaves all three references null until they are set.
		/// </summary>
		public CorporatedHierarchy()
		{
		}
	}
}

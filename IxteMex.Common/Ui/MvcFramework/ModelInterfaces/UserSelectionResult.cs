/*
 * Result of choosing an employee: a required user that stays fixed after construction, plus a
 * separately set flag for whether the choice came from a card.
 */
using System;
using Brarovo.CashServer.Services.Data;
 
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class UserSelectionResult
	{
		public UserSelectionResult(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            this.User = user;
        }

		public IUser User { get; private set; }

        /// <summary>
        /// Был ли сотрудник выбран через карту
        /// </summary>
		public bool SelectedByCardRolling { get; set; }
	}
}

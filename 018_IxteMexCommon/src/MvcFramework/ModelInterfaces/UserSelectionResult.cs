/*
 * Holds a non-null selected user, fixed at construction, and a settable flag for whether card
 * rolling selected it.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
  public sealed class UserSelectionResult
  {
    public IUser User { get; private set; }

    public bool SelectedByCardRolling { get; set; }

    public UserSelectionResult(IUser user)
    {
      if (user == null)
      {
        throw new ArgumentNullException("user");
      }

      User = user;
    }
  }
}

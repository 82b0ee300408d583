/*
 * Base for string search list items. It holds the required search matches and leaves the display
 * name, highlighting and extra info lines to subclasses.
 */
using System;
using System.Diagnostics;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Search;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Search
{
  [DebuggerDisplay("{ToActionLogString()}")]
  public abstract class StringSearchModel<T> : IStringSearchItemModel, IActionLogDisplayable
  {
    protected StringSearchModel(SearchMatches<T> matches)
    {
      if (matches == null)
      {
        throw new ArgumentNullException("matches");
      }

      Matches = matches;
    }

    public SearchMatches<T> Matches { get; }

    /// <summary>
    /// The action log and the debugger display both show exactly the subclass's SearchDisplayName.
    /// </summary>
    public string ToActionLogString()
    {
      return SearchDisplayName;
    }

    public abstract string SearchDisplayName { get; }

    public abstract bool IsHighlighted { get; }

    public abstract string AdditionalInfo { get; }

    public abstract string AdditionalBottomInfo { get; }
  }
}

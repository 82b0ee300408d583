/*
 * Turns the plugin's chooser dialog result into the cash server's own result by looking it up in a
 * table that the static constructor fills once. Cancel and Ok map to the same names.
 */
extern alias IxteMexApiV10;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
  internal static partial class ChooserDialogResultExtensions
  {
    /// <summary>
    /// Only the static constructor writes this table, and ConvertToCashServer only reads it, so it
    /// always holds exactly three entries.
    /// </summary>
    private static readonly Dictionary<IxteMexApiV10::IxteMex.Api.Data.Brd.ChooserDialogResult, ChooserDialogResult> ChooserDialogResultApiToCashServer;

    public static ChooserDialogResult ConvertToCashServer(
      this IxteMexApiV10::IxteMex.Api.Data.Brd.ChooserDialogResult chooserDialogResultApi)
    {
      // An indexer lookup: a value missing from the table throws KeyNotFoundException instead of
      // picking a default.
      return ChooserDialogResultApiToCashServer[chooserDialogResultApi];
    }

    static ChooserDialogResultExtensions()
    {
      // Skip has no same-named cash server value, so it becomes NotChosen.
      ChooserDialogResultApiToCashServer = new Dictionary<IxteMexApiV10::IxteMex.Api.Data.Brd.ChooserDialogResult, ChooserDialogResult>()
      {
        { IxteMexApiV10::IxteMex.Api.Data.Brd.ChooserDialogResult.Cancel, ChooserDialogResult.Cancel },
        { IxteMexApiV10::IxteMex.Api.Data.Brd.ChooserDialogResult.Ok, ChooserDialogResult.Ok },
        { IxteMexApiV10::IxteMex.Api.Data.Brd.ChooserDialogResult.Skip, ChooserDialogResult.NotChosen }
      };
    }
  }
}

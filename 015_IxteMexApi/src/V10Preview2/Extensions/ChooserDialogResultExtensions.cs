using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V10Preview2.Extensions
{
  internal static partial class ChooserDialogResultExtensions
  {
    public static ChooserDialogResult ConvertToCashServer(
      this IxteMex.Api.Data.Brd.ChooserDialogResult chooserDialogResultApi)
    {
      // An indexer lookup: a value missing from the table throws KeyNotFoundException instead of
      // picking a default.
      return ChooserDialogResultApiToCashServer[chooserDialogResultApi];
    }

    static ChooserDialogResultExtensions()
    {
      ChooserDialogResultApiToCashServer = new Dictionary<IxteMex.Api.Data.Brd.ChooserDialogResult, ChooserDialogResult>()
      {
        { IxteMex.Api.Data.Brd.ChooserDialogResult.Cancel, ChooserDialogResult.Cancel },
        { IxteMex.Api.Data.Brd.ChooserDialogResult.Ok, ChooserDialogResult.Ok },
        { IxteMex.Api.Data.Brd.ChooserDialogResult.Skip, ChooserDialogResult.NotChosen }
      };
    }
  }
}

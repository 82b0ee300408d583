/*
 * A survey item read from the server-side survey item. ConvertFrom copies the persisted entity
 * fields, then the question text and the survey type, and the private setters leave ConvertFrom as
 * the only place that sets them.
 */
using System;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Survey
{
  [ServerRootEntity]
  public sealed class SurveyItem : ServerEntity, IRmsAssignable<Brarovo.Data.SurveyItem>, ISurveyItem
  {
    public String Question { get; private set; }

    public SurveyType Type { get; private set; }

    public void ConvertFrom(Brarovo.Data.SurveyItem source, IDeserializationContext cache)
    {
      ReadPersistedEntityFields(source);
      Question = LocalizableString.FromLocalizableValue(source.Question).Value;
      Type = source.Type;
    }
  }
}

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules
{
	using System.Linq;
	using System.Xml.Linq;

	using Common;
	using UpgradeEngine;

	/// <summary>
	/// Добавляет тег поля 'LastRoleChangeTime' (время окончания сессии с назначенной ролью) в тег сущности 'PersonalSessionInfo'.
	/// </summary>
	internal sealed class RMS41844TryAddLastRoleChangeTimesToPersonalSessions : IEntityUpdateRule
	{
		private const string UsersWithSessionsTagName = "usersWithSessions";
		private const string OpenTimeTagName = "openTime";
		private const string LastRoleChangeTimeTagName = "lastRoleChangeTime";

		private static readonly string[] SourceTypeNames =
			{
				"Brarovo.CashServer.Data.PersonalSessions"
			};

		/// <inheritdoc cref="IEntityUpgradeRule.Number"/>
		public int Number
		{
			get
			{
				return 31;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.SourceTypes"/>
		public string[] SourceTypes
		{
			get
			{
				return SourceTypeNames;
			}
		}

		/// <inheritdoc cref="IEntityUpgradeRule.Apply"/>
		public string Apply(XElement xml, string sourceType)
		{
			var personalSessionsInfoXml = xml.GetDictionary(UsersWithSessionsTagName).Select(x => new { PersonalSessionInfo = x.Value });
			foreach (var personalSessionInfoXml in personalSessionsInfoXml)
			{
				// 'OpenTime' был добавлен только в 7.8, хотя ожидается что значение 'LastRoleChangeTime' будет добавлено сразу в 9.0
				// В связи с тем, что в актуальных остатках при возможном апгрейде с 7.8 на 7.9 это было проигнорировано, мы думаем,
				// что в слой с 9.0 это тоже не обязательно, однако на случай, если такая необходимость все же возникнет,
				// мы заранее предусмотрим возможность апгрейда.
				if (personalSessionInfoXml.PersonalSessionInfo.Element(OpenTimeTagName) != null)
				{
					// One session already holding 'openTime' is taken to mean all sessions are
					// upgraded. This is a break, not a continue, so the sessions after it are
					// skipped.
					break;
				}

				// The old session content is one text value. That value becomes both the open time
				// and the last role change time, e.g. a value of T gives openTime=T and
				// lastRoleChangeTime=T.
				var openTime = personalSessionInfoXml.PersonalSessionInfo.Value;
				personalSessionInfoXml.PersonalSessionInfo.RemoveNodes();
				personalSessionInfoXml.PersonalSessionInfo.Add(new XElement(OpenTimeTagName, openTime));
				personalSessionInfoXml.PersonalSessionInfo.Add(new XElement(LastRoleChangeTimeTagName, openTime));
			}

			return sourceType;
		}
	}
}

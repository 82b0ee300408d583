/*
 * Immutable pairing of a display name with a write-off type. ToString returns the name, so
 * anything that shows the object through ToString shows the name.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public sealed class WriteoffTypeInfo
	{
		public WriteoffTypeInfo(string name, WriteoffType writeoffType)
		{
			this.name = name;
			this.writeoffType = writeoffType;
		}

		public string Name
		{
			get
			{
				return this.name;
			}
		}

		public WriteoffType WriteoffType
		{
			get
			{
				return this.writeoffType;
			}
		}

		public override string ToString()
		{
			return this.Name;
		}

		private readonly string name;

		private readonly WriteoffType writeoffType;
	}
}

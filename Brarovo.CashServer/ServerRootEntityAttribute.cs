using System;
using Brarovo.Data;

namespace Brarovo.CashServer
{
	/// <summary>
	/// Помечает класс, как класс, описывающий серверную сущность
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServerRootEntityAttribute : Attribute
	{
	}
}

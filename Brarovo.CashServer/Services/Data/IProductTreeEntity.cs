/*
 * Common base of product tree nodes: optional colors, name, position, number, optional image id,
 * and a Parent typed as IProductGroup.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IProductTreeEntity : IServerEntity, IRootEntity
	{
		RgbColor? Color { get; }

		RgbColor? FontColor { get; }

		string Name { get; }

		IProductGroup Parent { get; }

		int Position { get; }

		string Num { get; }

		Guid? ImageId { get; }
	}
}

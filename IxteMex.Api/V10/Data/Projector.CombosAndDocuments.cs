/*
 * Converts cash-server combo and document objects into API entities. Combo definitions, combo
 * steps and documents are memoized by Id in one shared cache, so converting the same Id again
 * returns the instance built first. Converting a definition converts its steps, and each step
 * converts its items. Step items are not cached, so every call builds a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10.Data {
	internal sealed partial class Projector {
		/// <summary>
		/// Lives as long as this Projector and holds every cached kind of entity, keyed by the
		/// source Id.
		/// </summary>
		private readonly Dictionary<Guid, Api.Data.Entity> cache = new Dictionary<Guid, Api.Data.Entity>();

		internal Api.Data.Combo.IComboStepItem CreateFrom(Brarovo.CashServer.Services.Data.IComboStepItem source) {
			if (source == null)
				return null;

			// Optional source collections that are null stay null here because of the
			// null-conditional calls.
			var comboStepItem = new Combo.ComboStepItem {
				Position = source.Position,
				Product = CreateFrom(source.Product),
				ForbiddenModifiers = source.ForbiddenModifiers?.Select(CreateFrom).ToList(),
				Sizes = source.Sizes?.ToDictionary(kvp => CreateFrom(kvp.Key), kvp => (IReadOnlyList<Api.Data.Assortment.IProductSize>) kvp.Value.Select(CreateFrom).ToList()),
				SizesForUnscaledCombo = source.SizesForUnscaledCombo?.Select(CreateFrom).ToList()

			};
			return comboStepItem;
		}

		internal Api.Data.Combo.IComboStep CreateFrom(Brarovo.CashServer.Services.Data.IComboStep source) {
			if (source == null)
				return null;

			Api.Data.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (Api.Data.Combo.IComboStep) cached;

			var t = source;
			var comboStep = new Combo.ComboStep(t.Id);
			// The step goes into the cache before its items are converted. A nested conversion
			// that reaches the same Id then gets this partly filled instance instead of building a
			// second copy.
			cache.Add(comboStep.Id, comboStep);
			comboStep.Name = t.Name;
			comboStep.Position = t.Position;
			comboStep.IsMainGroup = t.IsMainGroup;
			comboStep.CanSkipStep = t.CanSkipStep;
			comboStep.Items = t.Items.Select(CreateFrom).ToList();
			return comboStep;
		}

		internal Api.Data.Combo.IComboDefinition CreateFrom(Brarovo.CashServer.Services.Data.IComboDefinition source) {
			if (source == null)
				return null;

			Api.Data.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (Api.Data.Combo.IComboDefinition) cached;

			var t = source;
			var comboDefinition = new Combo.ComboDefinition(t.Id);
			cache.Add(comboDefinition.Id, comboDefinition);
			comboDefinition.Name = t.Name;
			comboDefinition.Sku = t.Sku;
			comboDefinition.Category = CreateFrom(t.Category);
			comboDefinition.Position = t.Position;
			// Only the label's name is kept, and a null label gives null.
			comboDefinition.PickListLabel = t.PickListLabel?.Name;
			comboDefinition.Scale = CreateFrom(t.Scale);
			comboDefinition.Sizes = t.Sizes?.Select(CreateFrom).ToList();
			comboDefinition.ShowHintForMissingSteps = t.ShowHintForMissingSteps;
			comboDefinition.Steps = t.Steps.Select(CreateFrom).ToList();
			return comboDefinition;
		}

		internal Api.Data.Documents.IDocument CreateFrom(Brarovo.CashServer.Services.Data.Documents.IDocumentEntity source) {
			if (source == null)
				return null;

			Api.Data.Entity cached;
			if (cache.TryGetValue(source.Id, out cached))
				return (Api.Data.Documents.IDocument) cached;

			var t = source;
			var document = new Documents.Document(t.Id);
			cache.Add(document.Id, document);
			// The nested source type is mapped to the API document type by an extension method.
			document.Type = t.Type.DocumentType.ToApiDocumentType();
			document.Number = t.Number;
			return document;
		}
	}
}

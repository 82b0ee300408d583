using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

namespace IxteMex.Model.Sections
{
    /// <summary>
    /// The section models of one group, keyed by section Id: each restaurant section has one model
    /// for the whole front, whichever screen asks for it.
    /// </summary>
    internal sealed class SectionsGroupModel : DisposableModelBase<SectionsGroupModel>
    {
        private readonly Guid groupId;
        private readonly Dictionary<Guid, SectionModel> sections = new Dictionary<Guid, SectionModel>();

        internal SectionsGroupModel(IGroup group)
        {
            if (group == null) throw new ArgumentNullException(nameof(group));

            groupId = group.Id;
            AddCollectionWithDisposableItems(sections.Values);
        }

        /// <summary>The section models of the group (in the order the group lists its sections).</summary>
        internal IEnumerable<SectionModel> Sections => sections.Values;

        /// <summary>
        /// The model of a section; a section the group does not list (yet) gets its model here too,
        /// so every screen holds the same one.
        /// </summary>
        internal ISectionModel GetSection(IRestaurantSection section)
        {
            if (section == null) throw new ArgumentNullException(nameof(section));

            if (!sections.TryGetValue(section.Id, out var model))
            {
                model = new SectionModel(section);
                sections.Add(section.Id, model);
            }
            return model;
        }

        /// <summary>
        /// Takes the group's sections as the server has them now: new ones get a model, deleted
        /// ones lose theirs, the others are updated.
        /// </summary>
        internal void Update()
        {
            var group = Services.ServerEntities.TryGet<IGroup>(groupId);
            var current = group?.RestaurantSections.Where(section => !section.Deleted).ToList() ?? new List<IRestaurantSection>();
            var ids = new HashSet<Guid>(current.Select(section => section.Id));

            foreach (var gone in sections.Where(pair => !ids.Contains(pair.Key) && Services.ServerEntities.TryGet<IRestaurantSection>(pair.Key)?.Deleted != false).ToList())
            {
                sections.Remove(gone.Key);
                gone.Value.Dispose();
            }

            foreach (var section in current)
            {
                if (sections.TryGetValue(section.Id, out var model))
                    model.Update(section);
                else
                    sections.Add(section.Id, new SectionModel(section));
            }
        }
    }
}

/*
 * Holds quick-label settings loaded from the Brarovo.Data model. ConvertFrom copies the persisted
 * fields, resolves the restaurant section through the deserialization context, keeps only the
 * department's Id, builds LabelsInfo from the labels and the weekday-dependence flag, and copies
 * the page names into a new list.
 */
using Brarovo.CashServer;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class QuickLabels : ServerEntity, IRmsAssignable<Brarovo.Data.QuickLabels>, IQuickLabels
    {
        private List<string> pageNames = new List<string>();
        private Guid departmentId;
        private RestaurantSection section;
        private LabelsInfo labels;

        public QuickLabels()
        {
            // Starts with an empty LabelsInfo so Labels is not null before ConvertFrom runs.
            labels = new LabelsInfo();
        }

        public Guid DepartmentId => departmentId;

        public IRestaurantSection Section => section;

        public ILabelsInfo Labels => labels;

        public List<string> PageNames => pageNames;

        public void ConvertFrom(Brarovo.Data.QuickLabels source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            section = cache.GetServerEntityForIfNotNull<RestaurantSection, Brarovo.Data.RestaurantSection>(source.Section);
            // source.Department is dereferenced directly, so a source without a department throws
            // a NullReferenceException.
            departmentId = source.Department.Id;
            labels = new LabelsInfo(source.Labels, source.IsDependsOnWeekDay);
            // Copies the list so the entity does not share the source's list; PageNames returns
            // this copy itself, so callers can change it.
            pageNames = new List<string>(source.PageNames);
        }
    }
}

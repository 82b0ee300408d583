using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using Brarovo.Framework.Common;
using NSubstitute;
using Unity;
using Xunit;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;
using DocumentNumberingSettings = Brarovo.CashServer.Data.DocumentNumberingSettings;
using IVatInvoiceService = Brarovo.CashServer.Services.IVatInvoiceService;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using JurPerson = Brarovo.CashServer.Data.Entities.CashServerEntities.JurPerson;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The VAT invoice number (Services/VatInvoiceService, internal): the numbering template of the
    /// sales point, else of its legal person, else of the company, filled with the register, session,
    /// order, date and the register's next invoice number.
    /// </summary>
    public class VatInvoiceServiceTests
    {
        private readonly IEntitiesManager entities = Substitute.For<IEntitiesManager>();
        private readonly IConfigService config = Substitute.For<IConfigService>();
        private readonly ICafeSessionService sessions = Substitute.For<ICafeSessionService>();
        private readonly Guid salesPoint = Guid.NewGuid(), company = Guid.NewGuid();
        private readonly JurPerson legalPerson = (JurPerson)FormatterServices.GetUninitializedObject(typeof(JurPerson));
        private readonly IVatInvoiceService service;

        static VatInvoiceServiceTests()
        {
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IServiceFactory)))
                container.RegisterInstance(Substitute.For<IServiceFactory>());
        }

        public VatInvoiceServiceTests()
        {
            ServiceFactory.Instance.FrontEntities.GetSingleton<FrontCorporatedProperties>()
                .Returns((FrontCorporatedProperties)FormatterServices.GetUninitializedObject(typeof(FrontCorporatedProperties)));
            legalPerson.Id = Guid.NewGuid();
            config.RestarauntDepartment.Id.Returns(salesPoint);
            config.RestarauntDepartment.Parent.Returns(legalPerson);
            config.CorporatedProps.CorporationId.Returns(company);
            var provider = Substitute.For<IServiceProvider>();
            provider.GetService(typeof(IServiceFactory)).Returns(ServiceFactory.Instance);
            service = (IVatInvoiceService)Activator.CreateInstance(
                typeof(IServiceFactory).Assembly.GetType("Brarovo.CashServer.Services.VatInvoiceService", true),
                Substitute.For<ICashServer>(), entities, config, Substitute.For<ILicensingService>(), sessions, provider);
        }

        [Fact]
        public void TheNumberFillsTheTemplateWithTheRegisterSessionOrderDateAndNextInvoiceNumber()
        {
            Numberings(("{cashNum}-{sessionNum}-{orderNum}/{dd}.{mm}.{yy}/{invoiceNumber}", salesPoint));
            var session = Substitute.For<ICafeSession>();
            session.CashRegister.Number.Returns(3);
            session.Number.Returns(12);
            sessions.GetNextVatInvoiceNumber(3).Returns(41);
            var time = new DateTime(2026, 3, 5, 10, 0, 0);

            var (number, at) = service.GetDocumentNumberAndTime(17, session, time);

            Assert.Equal("3-12-17/05.03.26/41", number);
            Assert.Equal(time, at);
        }

        [Theory]
        [InlineData(true, true, true, "point")]
        [InlineData(false, true, true, "legal")]
        [InlineData(false, false, true, "company")]
        [InlineData(false, false, false, null)]
        public void TheSalesPointsTemplateComesBeforeItsLegalPersonsAndTheCompanys(bool point, bool legal, bool ofCompany, string expected)
        {
            var list = new List<(string, Guid)>();
            if (ofCompany) list.Add(("company", company));
            if (legal) list.Add(("legal", legalPerson.Id));
            if (point) list.Add(("point", salesPoint));
            Numberings(list.ToArray());

            Assert.Equal(expected, service.GetVatInvoiceNumberTemplate());
        }

        private void Numberings(params (string template, Guid owner)[] settings)
        {
            var list = new List<DocumentNumberingSettings>();
            foreach (var (template, owner) in settings)
            {
                var setting = (DocumentNumberingSettings)FormatterServices.GetUninitializedObject(typeof(DocumentNumberingSettings));
                foreach (var (name, value) in new (string, object)[] { ("Template", template), ("CorporatedId", owner), ("DocumentType", DocumentType.VAT_INVOICE) })
                    typeof(DocumentNumberingSettings).GetProperty(name).SetValue(setting, value);
                list.Add(setting);
            }
            entities.ServerEntities.GetAllNotDeleted<DocumentNumberingSettings>(Arg.Any<Func<DocumentNumberingSettings, bool>>())
                .Returns(call => list.FindAll(s => call.Arg<Func<DocumentNumberingSettings, bool>>()(s)));
        }
    }
}

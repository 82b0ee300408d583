/*
 * Holds transport details as thirteen plain string fields. They run from ownership change and
 * transport type through company, car, trailer, customer and driver to load and unload points,
 * redirect and forwarder. Every value is stored and returned unchanged, with no checks.
 * ChangeOwnership and TransportType are plain strings, not the EgaisTransportOwnership or
 * EgaisTransportType classes, so nothing here limits them to those fixed sets of codes.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XML;

namespace Brarovo.Data
{
    [DataClass("EgaisTransportInfo")]
    public class EgaisTransportInfo
    {
        #region EGAIS_TRANSPORT_INFO.CHANGE_OWNERSHIP
        /// <summary>
        /// Any text is accepted. EgaisTransportOwnership carries the codes 'IsChange' and
        /// 'NotChange', but this field is not tied to them.
        /// </summary>
        private string changeOwnership;

        public string ChangeOwnership
        {
            get { return changeOwnership; }
            set { changeOwnership = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.TYPE
        /// <summary>
        /// Type and TransportType are separate fields with no link between them, so setting one
        /// leaves the other unchanged.
        /// </summary>
        private string type;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.COMPANY
        private string company;

        public string Company
        {
            get { return company; }
            set { company = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.CAR
        private string car;

        public string Car
        {
            get { return car; }
            set { car = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.TRANSPORT_TYPE
        /// <summary>
        /// A plain string, so nothing limits it to the codes or names that EgaisTransportType
        /// defines.
        /// </summary>
        private string transportType;

        public string TransportType
        {
            get { return transportType; }
            set { transportType = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.TRANSPORT_REG_NUMBER
        private string transportRegNumber;

        public string TransportRegNumber
        {
            get { return transportRegNumber; }
            set { transportRegNumber = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.TRAILER
        private string trailer;

        public string Trailer
        {
            get { return trailer; }
            set { trailer = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.CUSTOMER
        private string customer;

        public string Customer
        {
            get { return customer; }
            set { customer = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.DRIVER
        private string driver;

        public string Driver
        {
            get { return driver; }
            set { driver = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.LOAD_POINT
        private string loadPoint;

        public string LoadPoint
        {
            get { return loadPoint; }
            set { loadPoint = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.UNLOAD_POINT
        private string unloadPoint;

        public string UnloadPoint
        {
            get { return unloadPoint; }
            set { unloadPoint = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.REDIRECT
        private string redirect;

        public string Redirect
        {
            get { return redirect; }
            set { redirect = value; }
        }
        #endregion
        #region EGAIS_TRANSPORT_INFO.FORWARDER
        private string forwarder;

        public string Forwarder
        {
            get { return forwarder; }
            set { forwarder = value; }
        }
        #endregion

        /// <summary>
        /// Leaves all thirteen fields null. This parameterless constructor carries no Obsolete
        /// mark, unlike the ones in EgaisOrganizationInfo and EgaisProductInfo.
        /// </summary>
        public EgaisTransportInfo() {
        }

        /// <summary>
        /// Assigns the thirteen arguments to fields in declaration order. All of them are strings,
        /// so arguments passed in the wrong position still compile and end up in the wrong fields.
        /// </summary>
        public EgaisTransportInfo(string changeOwnership, string type, string company, string car, string transportType, string transportRegNumber, string trailer, string customer, string driver, string loadPoint, string unloadPoint, string redirect, string forwarder)
        {
            this.changeOwnership = changeOwnership;
            this.type = type;
            this.company = company;
            this.car = car;
            this.transportType = transportType;
            this.transportRegNumber = transportRegNumber;
            this.trailer = trailer;
            this.customer = customer;
            this.driver = driver;
            this.loadPoint = loadPoint;
            this.unloadPoint = unloadPoint;
            this.redirect = redirect;
            this.forwarder = forwarder;
        }
    }
}

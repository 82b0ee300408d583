/*
 * Holds the layout and data of a store turnover report as a mutable record built on BrarovoReport.
 * It carries a date interval, two report bands, eight report columns, seventeen StoreTurnoverItem
 * values, three boolean switches and a set of counteragents. The long constructor forwards the
 * seven common report arguments to the base class and copies the rest into fields, while the
 * id-only constructor leaves them at their defaults. No property validates or derives anything, so
 * the report holds exactly what its builder assigned.
 */
using System;
using System.Collections.Generic;
using NodaTime;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Annotations;
using Brarovo.Framework.Data.Collections;
using Brarovo.Framework.Internals;
using Brarovo.Data.Serialization.Xml;

namespace Brarovo.Data {
    [DataClass("StoreTurnoverReport")]
    public class StoreTurnoverReport : BrarovoReport {
    	
    	/// <summary>
    	/// Stored as given, with no null check.
    	/// </summary>
    	private DateInterval reportInterval;
    
    	private ReportBand productBand;
    
    	/// <summary>
    	/// Kept apart from productBand as a second band; this class stores both bands without
    	/// linking them.
    	/// </summary>
    	private ReportBand invisibleServiceColumnsBand;
    
    	private ReportColumn codeColumn;
    
    	private ReportColumn productColumn;
    
    	private ReportColumn categoryColumn;
    
    	private ReportColumn groupColumn;
    
    	private ReportColumn secondGroupColumn;
    
    	private ReportColumn thirdGroupColumn;
    
    	/// <summary>
    	/// A ReportColumn like the fields around it, even though its name lacks the Column suffix.
    	/// </summary>
    	private ReportColumn measureUnit;
    
    	private ReportColumn hasCostCorrectionTransactionColumn;
    
    	/// <summary>
    	/// First of the seventeen StoreTurnoverItem fields. All of them share one type, so the
    	/// compiler cannot catch two of them being swapped.
    	/// </summary>
    	private StoreTurnoverItem startItem;
    
    	private StoreTurnoverItem endItem;
    
    	private StoreTurnoverItem invoiceItem;
    
    	private StoreTurnoverItem counteragentInvoiceItem;
    
    	private StoreTurnoverItem counteragentReturnItem;
    
    	private StoreTurnoverItem salesItem;
    
    	private StoreTurnoverItem transferItem;
    
    	private StoreTurnoverItem writeoffItem;
    
    	private StoreTurnoverItem inventorySurplusItem;
    
    	private StoreTurnoverItem inventoryShortageItem;
    
    	private StoreTurnoverItem outgoingInvoiceItem;
    
    	private StoreTurnoverItem returnedItem;
    
    	private StoreTurnoverItem incomingReturnedItem;
    
    	private StoreTurnoverItem inventoryItem;
    
    	private StoreTurnoverItem disassembleItem;
    
    	private StoreTurnoverItem transformationItem;
    
    	private StoreTurnoverItem productionItem;
    
    	/// <summary>
    	/// Nothing in this class reads the three boolean switches. They default to false when the
    	/// id-only constructor is used.
    	/// </summary>
    	private bool withoutNds;
    
    	private bool withCounteragentItem;
    
    	private bool extendedReport;
    
    	/// <summary>
    	/// The only field the long constructor does not set. It stays null, not an empty set, until
    	/// Counteragents is assigned.
    	/// </summary>
    	private HashSet<User> counteragents;
    
        /// <summary>
        /// Protected and empty, so every field starts null or false.
        /// </summary>
        protected StoreTurnoverReport() {
        }
    
    	/// <summary>
    	/// Argument order must match the field order exactly. The eight ReportColumn parameters and
    	/// the seventeen StoreTurnoverItem parameters would still compile if two were swapped, but
    	/// the values would land in the wrong fields with no error.
    	/// </summary>
    	public StoreTurnoverReport(Guid id, DateTime? printDate, String companyName, String reportName, String reportCode, bool autoWidth, bool allowSort, DateInterval reportInterval, ReportBand productBand, ReportBand invisibleServiceColumnsBand, ReportColumn codeColumn, ReportColumn productColumn, ReportColumn categoryColumn, ReportColumn groupColumn, ReportColumn secondGroupColumn, ReportColumn thirdGroupColumn, ReportColumn measureUnit, ReportColumn hasCostCorrectionTransactionColumn, StoreTurnoverItem startItem, StoreTurnoverItem endItem, StoreTurnoverItem invoiceItem, StoreTurnoverItem counteragentInvoiceItem, StoreTurnoverItem counteragentReturnItem, StoreTurnoverItem salesItem, StoreTurnoverItem transferItem, StoreTurnoverItem writeoffItem, StoreTurnoverItem inventorySurplusItem, StoreTurnoverItem inventoryShortageItem, StoreTurnoverItem outgoingInvoiceItem, StoreTurnoverItem returnedItem, StoreTurnoverItem incomingReturnedItem, StoreTurnoverItem inventoryItem, StoreTurnoverItem disassembleItem, StoreTurnoverItem transformationItem, StoreTurnoverItem productionItem, bool withoutNds, bool withCounteragentItem, bool extendedReport) 
            : base(id, printDate, companyName, reportName, reportCode, autoWidth, allowSort) {
    		// The assignments simply copy arguments one by one. A null argument yields a null
    		// field, and no default column or item is substituted.
    		this.reportInterval = reportInterval;
            this.productBand = productBand;
            this.invisibleServiceColumnsBand = invisibleServiceColumnsBand;
            this.codeColumn = codeColumn;
            this.productColumn = productColumn;
            this.categoryColumn = categoryColumn;
            this.groupColumn = groupColumn;
            this.secondGroupColumn = secondGroupColumn;
            this.thirdGroupColumn = thirdGroupColumn;
            this.measureUnit = measureUnit;
    		this.hasCostCorrectionTransactionColumn = hasCostCorrectionTransactionColumn;
    		// The start and end items are assigned like the rest; nothing checks them against the
    		// movement items in between.
    		this.startItem = startItem;
            this.endItem = endItem;
            this.invoiceItem = invoiceItem;
            this.counteragentInvoiceItem = counteragentInvoiceItem;
            this.counteragentReturnItem = counteragentReturnItem;
            this.salesItem = salesItem;
            this.transferItem = transferItem;
            this.writeoffItem = writeoffItem;
            this.inventorySurplusItem = inventorySurplusItem;
            this.inventoryShortageItem = inventoryShortageItem;
            this.outgoingInvoiceItem = outgoingInvoiceItem;
            this.returnedItem = returnedItem;
            this.incomingReturnedItem = incomingReturnedItem;
            this.inventoryItem = inventoryItem;
            this.disassembleItem = disassembleItem;
            this.transformationItem = transformationItem;
            this.productionItem = productionItem;
    		// Copies the three switches last, after all items.
    		this.withoutNds = withoutNds;
    		this.withCounteragentItem = withCounteragentItem;
            this.extendedReport = extendedReport;
        }
        
        /// <summary>
        /// Sets only the base id. Every band, column, item and set stays null and every switch
        /// false until its setter runs.
        /// </summary>
        public StoreTurnoverReport(Guid id) : base(id) {
        
        }
        
        /// <summary>
        /// Returns the stored interval object without copying it.
        /// </summary>
        public DateInterval ReportInterval {
        	get { return reportInterval; }
        	set { reportInterval = value; }
        }
        
        public ReportBand ProductBand {
        	get { return productBand; }
        	set { productBand = value; }
        }
        
        public ReportBand InvisibleServiceColumnsBand {
        	get { return invisibleServiceColumnsBand; }
        	set { invisibleServiceColumnsBand = value; }
        }
        
        public ReportColumn CodeColumn {
        	get { return codeColumn; }
        	set { codeColumn = value; }
        }
        
        public ReportColumn ProductColumn {
        	get { return productColumn; }
        	set { productColumn = value; }
        }
        
        public ReportColumn CategoryColumn {
        	get { return categoryColumn; }
        	set { categoryColumn = value; }
        }
        
        public ReportColumn GroupColumn {
        	get { return groupColumn; }
        	set { groupColumn = value; }
        }
        
        public ReportColumn SecondGroupColumn {
        	get { return secondGroupColumn; }
        	set { secondGroupColumn = value; }
        }
        
        public ReportColumn ThirdGroupColumn {
        	get { return thirdGroupColumn; }
        	set { thirdGroupColumn = value; }
        }
        
        public ReportColumn MeasureUnit {
        	get { return measureUnit; }
        	set { measureUnit = value; }
        }
        
        /// <summary>
        /// Plain access, like the other column properties. Assigning null simply removes the column
        /// reference.
        /// </summary>
        public ReportColumn HasCostCorrectionTransactionColumn {
        	get { return hasCostCorrectionTransactionColumn; }
        	set { hasCostCorrectionTransactionColumn = value; }
        }
        
        /// <summary>
        /// Getter and setter pass the stored reference straight through, so changes made to the
        /// returned item are visible in the report.
        /// </summary>
        public StoreTurnoverItem StartItem {
        	get { return startItem; }
        	set { startItem = value; }
        }
        
        public StoreTurnoverItem EndItem {
        	get { return endItem; }
        	set { endItem = value; }
        }
        
        public StoreTurnoverItem InvoiceItem {
        	get { return invoiceItem; }
        	set { invoiceItem = value; }
        }
        
        public StoreTurnoverItem CounteragentInvoiceItem {
        	get { return counteragentInvoiceItem; }
        	set { counteragentInvoiceItem = value; }
        }
        
        public StoreTurnoverItem CounteragentReturnItem {
        	get { return counteragentReturnItem; }
        	set { counteragentReturnItem = value; }
        }
        
        /// <summary>
        /// Like every item property, this has no validation, so any StoreTurnoverItem or null is
        /// accepted.
        /// </summary>
        public StoreTurnoverItem SalesItem {
        	get { return salesItem; }
        	set { salesItem = value; }
        }
        
        public StoreTurnoverItem TransferItem {
        	get { return transferItem; }
        	set { transferItem = value; }
        }
        
        public StoreTurnoverItem WriteoffItem {
        	get { return writeoffItem; }
        	set { writeoffItem = value; }
        }
        
        public StoreTurnoverItem InventorySurplusItem {
        	get { return inventorySurplusItem; }
        	set { inventorySurplusItem = value; }
        }
        
        public StoreTurnoverItem InventoryShortageItem {
        	get { return inventoryShortageItem; }
        	set { inventoryShortageItem = value; }
        }
        
        public StoreTurnoverItem OutgoingInvoiceItem {
        	get { return outgoingInvoiceItem; }
        	set { outgoingInvoiceItem = value; }
        }
        
        public StoreTurnoverItem ReturnedItem {
        	get { return returnedItem; }
        	set { returnedItem = value; }
        }
        
        public StoreTurnoverItem IncomingReturnedItem {
        	get { return incomingReturnedItem; }
        	set { incomingReturnedItem = value; }
        }
        
        public StoreTurnoverItem InventoryItem {
        	get { return inventoryItem; }
        	set { inventoryItem = value; }
        }
        
        public StoreTurnoverItem DisassembleItem {
        	get { return disassembleItem; }
        	set { disassembleItem = value; }
        }
        
        public StoreTurnoverItem TransformationItem {
        	get { return transformationItem; }
        	set { transformationItem = value; }
        }
        
        public StoreTurnoverItem ProductionItem {
        	get { return productionItem; }
        	set { productionItem = value; }
        }
        
        /// <summary>
        /// Plain access to the stored switch, with no effect on any other field.
        /// </summary>
        public bool WithoutNds {
        	get { return withoutNds; }
        	set { withoutNds = value; }
        }
        
        public bool WithCounteragentItem {
        	get { return withCounteragentItem; }
        	set { withCounteragentItem = value; }
        }
        
        /// <summary>
        /// Setting this switch does not create or clear any of the item fields; it is only stored.
        /// </summary>
        public bool ExtendedReport {
            get { return extendedReport; }
            set { extendedReport = value; }
        }
        
        /// <summary>
        /// The getter returns the stored set itself, so adding to it changes the report. The setter
        /// replaces the reference, and duplicate users are decided by the equality rules of User.
        /// </summary>
        public HashSet<User> Counteragents {
        	get { return counteragents; }
        	set { counteragents = value; }
        }
    }
}

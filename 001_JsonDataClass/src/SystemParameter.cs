/*
 * Enumerates the keys of system-wide settings. Almost every member carries a DefaultValueAttribute
 * holding its initial value. These values mix types: strings, bools, ints and JSON objects held as
 * string text, so whatever reads a default must convert it by the type the attribute stores.
 * Member values are implicit from SystemLanguage at 0, and the #region directive changes no
 * numbering. Several keys here are the targets named by ObsoleteSystemParameter attributes, so
 * renaming one breaks that pairing.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum SystemParameter
    {
        /// <summary>
        /// The default is a culture name in language-region form, as accepted by CultureInfo.
        /// </summary>
        [DefaultValue("en-GB")]
        SystemLanguage,

        /// <summary>
        /// ObsoleteSystemParameter maps its lowercase hidepallettab member to this key.
        /// </summary>
        [DefaultValue(false)]
        HideWarehouseInventoryPalletTab,

        [DefaultValue(true)]
        ShowSearch,

        [DefaultValue(false)]
        EnableReprintCompleted,

        [DefaultValue(false)]
        Enable_POC_Posting,

        [DefaultValue(false)]
        ShowUserGuide,

        [DefaultValue(false)]
        GlobalSearchSelectList,

        [DefaultValue(false)]
        EnableSphinx,

        [DefaultValue(false)]
        NewSystemMessageDesign,

        /// <summary>
        /// The default is JSON text, not an object. It sets MinLength to 0 and the NumericalDigit,
        /// UpperLowerCase and SpecialChar flags to false, and it must be parsed before its fields
        /// can be read.
        /// </summary>
        [DefaultValue("{\"MinLength\":0,\"NumericalDigit\":false,\"UpperLowerCase\":false,\"SpecialChar\":false}")]
        UserPasswordPolicy,

        /// <summary>
        /// This is also JSON text; the default has ForceReset false and ExpiryPeriodInDays 0.
        /// </summary>
        [DefaultValue("{\"ForceReset\":false,\"ExpiryPeriodInDays\":0}")]
        UserPasswordExpiry,

        [DefaultValue(false)]
        EnableCrossLevel,

        [DefaultValue(true)]
        MultipleBinNonRFID,

        [DefaultValue(1)]
        PickerLoadType,

        /// <summary>
        /// The int 1 here equals PickerAssignJobType.ByLocation, so casting this default to that
        /// enum yields ByLocation.
        /// </summary>
        [DefaultValue(1)]
        PickerAssignJobType,

        [DefaultValue(false)]
        EnableHangfire,

        [DefaultValue(false)]
        EnableAccessSync,//Access Sync

        [DefaultValue(10)]
        MySqlThreadRunningThreshold,

        [DefaultValue(false)]
        EnableCreateMiscOrder,

        [DefaultValue(false)]
        EnableMarkSoldCustomer,

        [DefaultValue(false)]
        EnableMarkReturnCustomer,

        [DefaultValue(false)]
        EnableProVersion,

        [DefaultValue(false)]
        ApiUpsertRelatedData,

        [DefaultValue(true)]
        EnableSameUserLogin,

        [DefaultValue(false)]
        EnableUserConnectionLimit,

        [DefaultValue(9999)]
        MaxUserConnection,

        /// <summary>
        /// ObsoleteSystemParameter.ReplenishmentAlert points to this key; the default of 120
        /// minutes is two hours.
        /// </summary>
        [DefaultValue(120)]
        ReplenishmentAlertIntervalMinutes,
        [DefaultValue("")]
        BackendEndpoint,

        [DefaultValue(false)]
        EnableNotification,

        /// <summary>
        /// This is unrelated to ReaderParameter.EnableMarkSoldSync. That member has the same name
        /// but defaults to true, and the two enums are separate types.
        /// </summary>
        [DefaultValue(false)]
        EnableMarkSoldSync,

        [DefaultValue(false)]
        EnableMarkSoldQueue,

        /// <summary>
        /// 600 seconds is ten minutes.
        /// </summary>
        [DefaultValue(600)]
        RfidOfflineBufferSeconds,

        #region Warehouse Settings
        //Receiving
        [DefaultValue("RCV")]
        ReceivingPrefix,

        /// <summary>
        /// From here, each document kind pairs a Prefix with a Format, and every Format member
        /// below defaults to this same text. Several prefixes, such as Disposal, WriteOff,
        /// StockCount and Migration, have no Format member.
        /// </summary>
        [DefaultValue("yyyyMMcccc")]
        ReceivingFormat,

        [DefaultValue(0)]
        ReceivingLabelRunningNo,

        /// <summary>
        /// The four Is...UploadGroupSameSku flags here all default to true.
        /// </summary>
        [DefaultValue(true)]
        IsReceivingUploadGroupSameSku,

        [DefaultValue(true)]
        IsOrderUploadGroupSameSku,

        [DefaultValue(true)]
        IsPickingOrderUploadGroupSameSku,

        [DefaultValue(true)]
        IsTransferOrderUploadGroupSameSku,

        //Normal Order
        [DefaultValue("ORD")]
        OrderPrefix,

        [DefaultValue("yyyyMMcccc")]
        OrderFormat,

        /// <summary>
        /// Order cancellation defaults to 3 days, while the delivery order, adjustment, disposal
        /// and write-off thresholds below default to -1.
        /// ObsoleteSystemParameter.OrderCancelThreshold points to this key.
        /// </summary>
        [DefaultValue(3)]
        OrderCancelThresholdDays,

        //Picking
        [DefaultValue("PCK")]
        PickingPrefix,

        [DefaultValue("yyyyMMcccc")]
        PickingFormat,

        [DefaultValue(false)]
        CreateDeliveryOrderAfterFullyPick,

        [DefaultValue("PL")]
        PickListPrefix,

        [DefaultValue("yyyyMMcccc")]
        PickListFormat,

        [DefaultValue("WPCK")]
        WavePickingPrefix,

        [DefaultValue("yyyyMMcccc")]
        WavePickingFormat,

        [DefaultValue(false)]
        EnableWavePicking,

        //Delivery Order
        [DefaultValue("DO")]
        DeliveryOrderPrefix,

        [DefaultValue("yyyyMMcccc")]
        DeliveryOrderFormat,

        [DefaultValue(-1)]
        DeliveryOrderCancelThresholdDays,

        [DefaultValue(false)]
        EnablePrintShipmentLabel,

        //Loan
        [DefaultValue("L")]
        LoanPrefix,

        [DefaultValue("yyyyMMcccc")]
        LoanFormat,

        //Inter-Warehouse Order
        [DefaultValue("WORD")]
        WarehouseOrderPrefix,

        [DefaultValue("yyyyMMcccc")]
        WarehouseOrderFormat,

        //Inter-Warehouse Picking
        [DefaultValue("WPCK")]
        WarehousePickingPrefix,

        [DefaultValue("yyyyMMcccc")]
        WarehousePickingFormat,

        [DefaultValue(true)]
        EnableInterWarehouseIssuance,

        [DefaultValue(true)]
        EnableInterWarehouseReceiving,

        /// <summary>
        /// ObsoleteSystemParameter.EnableCancelIssuance points to this key.
        /// </summary>
        [DefaultValue(true)]
        EnableCancelInterWarehouseIssuance,

        //Adjustment
        [DefaultValue("ADJ")]
        AdjustmentPrefix,

        [DefaultValue("yyyyMMcccc")]
        AdjustmentFormat,

        [DefaultValue(-1)]
        AdjustmentCancelThresholdDays,

        //Disposal
        [DefaultValue("DP")]
        DisposalPrefix,

        [DefaultValue(-1)]
        DisposalCancelThresholdDays,

        //Write Off
        [DefaultValue("WRO")]
        WriteOffPrefix,

        [DefaultValue(-1)]
        WriteOffCancelThresholdDays,

        //Discrepancy
        [DefaultValue("DCP")]
        DiscrepancyPrefix,

        [DefaultValue("yyyyMMcccc")]
        DiscreapncyFormat,

        //Stock Count
        [DefaultValue("STK")]
        StockCountPrefix,

        [DefaultValue(10)]
        MinMovementCount,

        [DefaultValue(30)]
        StockCountIdleMinutes,

        /// <summary>
        /// StockCountQueueBatchSize and StockCountQueueEnabled pair a batch size of 10 with a flag
        /// that is false by default.
        /// </summary>
        [DefaultValue(10)]
        StockCountQueueBatchSize,

        [DefaultValue(false)]
        StockCountQueueEnabled,

        [DefaultValue(false)]
        EnableCreateNewUserButton,

        [DefaultValue(false)]
        EnableUploadNewUserTab,

        /// <summary>
        /// ObsoleteSystemParameter.CustomDashboard points to this key, whose default is a string.
        /// </summary>
        [DefaultValue("")]
        EnableCustomDashboard,

        [DefaultValue("Standard")]
        DashboardType,

        /// <summary>
        /// The four KPI hour keys all default to 2, and each is named by an ObsoleteSystemParameter
        /// member.
        /// </summary>
        [DefaultValue(2)]
        ReceivingKPIHours,

        [DefaultValue(2)]
        PutawayKPIHours,

        [DefaultValue(2)]
        PickingKPIHours,

        [DefaultValue(2)]
        IssuanceKPIHours,

        /// <summary>
        /// Green defaults to 80 and red to 20 percent. Both are ints, and ObsoleteSystemParameter's
        /// ReplenishmentGreen and ReplenishmentRed point to them.
        /// </summary>
        [DefaultValue(80)]
        ReplenishmentGreenPercent,

        [DefaultValue(20)]
        ReplenishmentRedPercent,

        [DefaultValue(150)]
        OverstockPercent,

        [DefaultValue(180)]
        StockAgingThresholdDays,

        /// <summary>
        /// 72 hours is three days.
        /// </summary>
        [DefaultValue(72)]
        OrderLeadTimeHours,

        [DefaultValue(false)]
        IsDemo,

        [DefaultValue(false)]
        EnableAssignUserToggle,

        /// <summary>
        /// ObsoleteSystemParameter.LabelPrint points to this key, whose default print count is 2.
        /// </summary>
        [DefaultValue(2)]
        SOLSANODefaultLabelPrintCount,

        [DefaultValue(false)]
        Enable_Garvonia_Integration,

        /// <summary>
        /// ObsoleteSystemParameter.LabelRunningNo points to this key.
        /// </summary>
        [DefaultValue(0)]
        GarvoniaCustomLabelRunningNo,

        [DefaultValue(30)]
        GarvoniaWOApiRetryCount,

        [DefaultValue(false)]
        Enable_Ocean_Integration,

        [DefaultValue("INV")]
        DeliveryOrderInvoicePrefix,

        [DefaultValue(false)]
        IsPelvilix,

        /// <summary>
        /// The three DocType defaults are short lowercase strings, and each is named by an
        /// ObsoleteSystemParameter member.
        /// </summary>
        [DefaultValue("po")]
        PelvilixNormalReceivingDocType,

        [DefaultValue("dodn")]
        PelvilixTransferReceivingDocType,

        [DefaultValue("pp")]
        PelvilixPickPackDocType,

        /// <summary>
        /// ObsoleteSystemParameter maps its member of the same name to this key.
        /// </summary>
        [DefaultValue(true)]
        EnableEditRepostQty,

        /// <summary>
        /// The integration defaults are one attempt, with zero delay and zero timeout below. All
        /// are ints, in milliseconds where the name ends in MS.
        /// </summary>
        [DefaultValue(1)]
        IntegrationRetryAttempt,

        /// <summary>
        /// ObsoleteSystemParameter.IntegrationRetryDelay points to this key.
        /// </summary>
        [DefaultValue(0)]
        IntegrationRetryDelayMS,

        [DefaultValue(0)]
        IntegrationTimeOutMS,

        [DefaultValue("")]
        OAuth2TokenResponse,

        [DefaultValue(90)]
        IntegrationV1DateRangeInDays,

        [DefaultValue("4205")]
        DorvanixZaloraWHCode,

        [DefaultValue(60)]
        WarehouseSyncBufferMinutes,

        [DefaultValue(50)]
        MigrationQueueBatchSize,

        [DefaultValue("")]
        BypassAPIOrderChecking,

        [DefaultValue("")]
        MMCloseDate,

        /// <summary>
        /// JSON text with a LastSync timestamp, a BatchSize of 5000 and InProgress false; it must
        /// be parsed before any field can be read.
        /// </summary>
        [DefaultValue("{\"LastSync\":\"2025-12-12T00:00:00Z\",\"BatchSize\":5000, \"InProgress\":false}")]
        MongoSerialMirror,

        /// <summary>
        /// Each of the three queues from here pairs an Enable flag that defaults to false with a
        /// batch size that defaults to 10.
        /// </summary>
        [DefaultValue(false)]
        EnableSummariesQueue,

        [DefaultValue(10)]
        SummaryQueueBatchSize,

        [DefaultValue(false)]
        EnableItemTranQueue,

        [DefaultValue(10)]
        ItemTranQueueBatchSize,

        [DefaultValue(false)]
        EnableUpdateItemMasterQueue,

        [DefaultValue(10)]
        UpdateItemMasterQueueBatchSize,

        [DefaultValue(false)]
        EnableDorvanixStockCount,

        /// <summary>
        /// ObsoleteSystemParameter.MonitorSessionId points to this key.
        /// </summary>
        [DefaultValue("")]
        ValritoMonitorSessionId,

        [DefaultValue("")]
        ValritoSupplierId,

        [DefaultValue("")]
        ValritoPurchaseOrderType,

        [DefaultValue("")]
        ValritoOrderRowType,

        [DefaultValue("")]
        ValritoCustomerOrderTypeId,

        [DefaultValue("")]
        ValritoLastPartId,

        /// <summary>
        /// ObsoleteSystemParameter.QualityControlOrderPrefix points to this key, whose default
        /// prefix is QCO.
        /// </summary>
        [DefaultValue("QCO")]
        PelvaToQCOrderPrefix,

        /// <summary>
        /// ObsoleteSystemParameter.UserLimit points to this key.
        /// </summary>
        [DefaultValue(0)]
        RennotraUserLimit,

        [DefaultValue("MP")]
        MigrationPrefix,

        [DefaultValue("")]
        ApsErpSessionId,

        [DefaultValue(false)]
        EnableExcessPicking,

        [DefaultValue(false)]
        IsLannedor,

        [DefaultValue("")]
        LannedorMonitorSessionId,

        [DefaultValue("")]
        LannedorLastEntityChangeLogId,

        [DefaultValue("")]
        LannedorLastPartId,

        [DefaultValue("")]
        LastGetPoTimeStamp,

        [DefaultValue("")]
        LastGetTnTimeStamp,

        [DefaultValue("")]
        LastGetSkuTimeStamp,

        [DefaultValue(false)]
        IsBinSuggestionPutaway,

        [DefaultValue(false)]
        EnableCartonPairing,

        [DefaultValue("")]
        DHLAccessToken,

        [DefaultValue("")]
        CityLinkAccessToken,

        [DefaultValue("")]
        NinjaVanAccessToken,

        [DefaultValue(false)]
        EnableMultipleBinNonRFID,

        [DefaultValue(false)]
        IsDALRAREN,

        [DefaultValue(false)]
        AutoConvertShopifyExternalOrder,

        [DefaultValue("")]
        SyncItemLastUpdatedDate,

        [DefaultValue("")]
        SyncWarehouseLastUpdatedDate,

        [DefaultValue(false)]
        EnableOutgoingInvInfoView,

        [DefaultValue(false)]
        EnableIncomingInvInfoView,

        [DefaultValue(false)]
        EnableSupplierSerialNo,

        [DefaultValue(false)]
        EnableRegradedSerialNo,

        [DefaultValue(false)]
        EnableRegradedItemMasterId,

        [DefaultValue(true)]
        AllowEdit,

        [DefaultValue(true)]
        EnableReceivingGenerateTab,

        [DefaultValue(true)]
        EnableReceivingCreateButton,

        [DefaultValue(true)]
        EnableReceivingUploadButton,

        [DefaultValue(true)]
        EnableReceivingReceivingButton,

        /// <summary>
        /// This defaults to true, and an ObsoleteSystemParameter member points to this key.
        /// </summary>
        [DefaultValue(true)]
        NotRennotraHomeDashboard,

        [DefaultValue(false)]
        EnableUploadLineNumber,

        [DefaultValue(false)]
        EnableOrderSumDuplicateSKU,

        [DefaultValue(false)]
        EnableAutoIssuance,

        [DefaultValue(false)]
        EnableUploadUnknownSku,

        [DefaultValue(false)]
        EnableAutoReceive,

        /// <summary>
        /// The three middleware paths are relative routes under one shared /V2/MarkSold prefix with
        /// no host; the 8080 below is an int port.
        /// </summary>
        [DefaultValue("/V2/MarkSold/GetItemSerialsTotalCount")]
        MiddlewareGetSerialCountApi,

        [DefaultValue("/V2/MarkSold/UpdateItemSerials")]
        MiddlewareUpdateSerialApi,

        [DefaultValue("/V2/MarkSold/GetItemSerialsBySyncDate")]
        MiddlewareGetSerialApi,

        [DefaultValue(8080)]
        MiddlewareLocalHostPort,

        /// <summary>
        /// These five members carry no DefaultValue, so a reflection lookup of that attribute on
        /// them returns nothing.
        /// </summary>
        MiddlewareSettingsApi,
        StartSyncDate,
        BackTrackSyncDelay,
        MongoBackTrackSyncDelay,
        EnableAutoDecommision
        #endregion
    }
}

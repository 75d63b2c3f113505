/*
 * Pairs each key here with a SystemParameter key. The DefaultValue on each member is not a
 * setting's value but the name of a SystemParameter member, and every name given here matches one
 * exactly. Reading the attribute by reflection and parsing its string as a SystemParameter turns a
 * key here into its SystemParameter key. Renaming either side breaks that parse.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum ObsoleteSystemParameter
    {
        [DefaultValue("OrderCancelThresholdDays")]
        OrderCancelThreshold,
        [DefaultValue("DeliveryOrderCancelThresholdDays")]
        DeliveryOrderCancelThreshold,
        [DefaultValue("AdjustmentCancelThresholdDays")]
        AdjustmentCancelThreshold,
        [DefaultValue("DisposalCancelThresholdDays")]
        DisposalCancelThreshold,
        [DefaultValue("WriteOffCancelThresholdDays")]
        WriteOffCancelThreshold,
        [DefaultValue("EnableCancelInterWarehouseIssuance")]
        EnableCancelIssuance,
        [DefaultValue("ReplenishmentAlertIntervalMinutes")]
        ReplenishmentAlert,
        /// <summary>
        /// The mapped names differ from the member names in length and casing, as here, where
        /// lowercase hidepallettab maps to HideWarehouseInventoryPalletTab. Only the attribute text
        /// identifies the SystemParameter key, not the member name.
        /// </summary>
        [DefaultValue("HideWarehouseInventoryPalletTab")]
        hidepallettab,
        [DefaultValue("NotRennotraHomeDashboard")]
        NotRennotra,
        [DefaultValue("RennotraUserLimit")]
        UserLimit,
        [DefaultValue("SOLSANODefaultLabelPrintCount")]
        LabelPrint,
        [DefaultValue("EnableCustomDashboard")]
        CustomDashboard,
        [DefaultValue("ReceivingKPIHours")]
        ReceivingKPI,
        [DefaultValue("PutawayKPIHours")]
        PutawayKPI,
        [DefaultValue("PickingKPIHours")]
        PickingKPI,
        [DefaultValue("IssuanceKPIHours")]
        IssuanceKPI,
        [DefaultValue("ReplenishmentGreenPercent")]
        ReplenishmentGreen,
        [DefaultValue("ReplenishmentRedPercent")]
        ReplenishmentRed,
        [DefaultValue("GarvoniaCustomLabelRunningNo")]
        LabelRunningNo,
        [DefaultValue("PelvilixNormalReceivingDocType")]
        NormalReceiving,
        [DefaultValue("PelvilixTransferReceivingDocType")]
        TransferReceiving,
        [DefaultValue("PelvilixPickPackDocType")]
        PickPack,
        /// <summary>
        /// This member maps to the SystemParameter member of the same name.
        /// </summary>
        [DefaultValue("EnableEditRepostQty")]
        EnableEditRepostQty,
        [DefaultValue("DorvanixZaloraWHCode")]
        ZaloraWHCode,
        [DefaultValue("ValritoMonitorSessionId")]
        MonitorSessionId,
        [DefaultValue("PelvaToQCOrderPrefix")]
        QualityControlOrderPrefix,
        [DefaultValue("IntegrationRetryDelayMS")]
        IntegrationRetryDelay
    }
}

/*
 * Names the kinds of stock movement, adjustment, cancellation and pairing that a transaction can
 * be tagged with, in one flat enum. Values are implicit, starting at Receiving = 0 and rising by
 * one per member. Only DePalletization carries a Description, which gives it a hyphenated display
 * label.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum TransactionType
    {
        Receiving,
        ReceivingGenerate,
        TransferReceiving,
        Picking,
        Packing,
        Palletization,
        /// <summary>
        /// ToString still yields "DePalletization"; only code that reads the Description attribute
        /// sees the hyphenated text.
        /// </summary>
        [Description("De-Palletization")]
        DePalletization,
        Merge,
        Split,
        StockTake,
        Disposal,
        Writeoff,
        WriteOffTransit,
        WebWriteOff,
        Issuance,
        Discrepancy,
        /// <summary>
        /// The _StkCount members are separate values from their unsuffixed twins, e.g.
        /// QtyAdjustment_AdjustIn_StkCount is 20 while QtyAdjustment_AdjustIn is 36, so matching
        /// code must name the exact member.
        /// </summary>
        Discrepancy_StkCount,
        ResolveWithoutAction_StkCount,
        ResolveReactivation_StkCount,
        PendingResolve_StkCount,
        QtyAdjustment_AdjustIn_StkCount,
        QtyAdjustment_AdjustOut_StkCount,
        LocationAdjustment_In_StkCount,
        LocationAdjustment_Out_StkCount,
        StatusAdjustment_Deactivate_StkCount,
        QualityCheck,
        MarkSold,
        SalesReturn,
        Putaway,
        Missing,
        CancelOrder,
        CancelWriteOff,
        CancelDisposal,
        PcrCsr,
        Custom,
        Adjustment,
        QtyAdjustment_AdjustIn,
        QtyAdjustment_AdjustOut,
        LocationAdjustment_In,
        LocationAdjustment_Out,
        SKUAdjustment_In,
        SKUAdjustment_Out,
        StatusAdjustment_Reactivate,
        StatusAdjustment_Deactivate,
        CancelAdjustment,
        AdhocPairing,
        VendorReturn,
        CustomerReturn,
        Register,
        Pairing,
        FreePairing,
        StockCountAdjustment,
        CloseReceiving,
        CloseTransferReceiving,
        BarcodeReceive,
        BarcodePicking,
        ClosePickPack,
        ClosePicking,
        CloseIssuance,
        Reserved,
        Unreserved,
        Unpick,
        UnPair,
        TransferPairing,
        TransferPicking,
        Misc,
        Reservation,
        TransferPutaway,
        ReceivingAmendment,
        SkuConversion,
        Migration,
        ContainerMigration,
        ContainerTransfer,
        WebMigration,

        /// <summary>
        /// Values run on across the blank lines: WebMigration is 73, so STK_Adjust_In is 74.
        /// Inserting a member anywhere earlier renumbers every later one, which matters wherever
        /// these values are stored or sent as numbers.
        /// </summary>
        STK_Adjust_In,
        Adhoc_STK_Adjust_In,
        InvalidTag_Contra_In,
        InvalidTag_Contra_Out,
        CancelTransferReceiving,
        CancelIssuance,
        Swap,
        EcommSalesReturn,
        
        ReceivingCancellation,
        IssuanceCancellation,
        DeliveryOrderCancellation,
        PickingCancellation,
        DiscrepancyAutoIssuance,
        DiscrepancyAutoIssuance_MarkSold,
        DiscrepancyAutoIssuance_SalesReturn,
        DiscrepancyAutoReceiving,
        DiscrepancyAutoReceiving_MarkSold,
        DiscrepancyAutoReceiving_SalesReturn,
        EcommUnpick,
        DorvanixCancelReceiving,
        UomConversion,

        QuarantineConversion,
        WebPairing,
        WebUnpair,
        Sorting,
        Loan,
        LoanReturn,
        TransferIssuance,
        LostinTransit,
        MissingStock,
        Reactivate,
        ProductCalling,
        ProductCallingReturn,

        ContainerPairing,
        ContainerUnpair,
        /// <summary>
        /// ContainerDecom (109) is the last member; adding new kinds after it leaves all existing
        /// numeric values unchanged.
        /// </summary>
        ContainerDecom
    }
}

/*
 * Enumerates the API areas a controller can belong to. The first twenty-seven members carry a
 * DescriptionAttribute with readable text, which is found by reflection on each field. Values are
 * implicit, so each member's integer is its position counting from zero. Inserting or reordering
 * members changes the integer of every member after it.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum ControllerType
    {
        /// <summary>
        /// The trailing numbers on the first twenty-one members record their implicit values, but
        /// they are plain comments and the compiler never checks them against the real positions.
        /// </summary>
        [Description("Auto Mark Sold API")]
        AutoMarkSoldApi, //0
        [Description("Receiving API")]
        ReceivingApi, //1
        [Description("Picking API")]
        PickingApi, //2
        [Description("Packing API")]
        PackingApi, //3
        [Description("Loan & Return API")]
        LoanReturnApi, //4
        [Description("Charge Out API")]
        ChargeOutApi, //5
        [Description("Merge & Split API")]
        MergeSplitApi, //6
        [Description("Disposal API")]
        DisposalApi, //7
        [Description("Stock Take API")]
        StockTakeApi, //8
        [Description("Putaway API")]
        PutawayApi, //9
        [Description("Issuance API")]
        IssuanceApi, //10
        [Description("Pallet API")]
        PalletApi, //11
        [Description("Pairing API")]
        PairingApi, //12
        [Description("Free Pairing API")]
        FreePairingApi, //13
        [Description("Transfer Picking API")]
        TransferPickingApi, //14
        [Description("Transfer Receiving API")]
        TransferReceivingApi, //15
        [Description("Mark & Sold API")]
        MarkSoldApi, //16
        [Description("Sales & Return API")]
        SalesReturnApi, //17
        [Description("Data API")]
        DataApi, //18
        [Description("Csr Pcr API")]
        CsrPcrApi, //19
        [Description("Generate API")]
        GenerateApi, //20
        [Description("Receiving Putaway API")]
        ReceivingPutawayApi,
        [Description("Transfer Putaway API")]
        TransferPutawayApi,
        [Description("Inventory API")]
        InventoryApi,
        [Description("Transfer API")]
        TransferApi,
        [Description("AdHoc Pairing API")]
        AdHocPairingApi,
        [Description("Order Integration API")]
        OrderIntegrationApi,
        /// <summary>
        /// From MovementSTApi (27) to CrossWarehouseItemStatusApi (73), no member carries a
        /// Description, so a reflection lookup for that attribute on these fields returns nothing.
        /// </summary>
        MovementSTApi,
        BinSTApi,
        FullSTApi,
        SkuSTApi,
        CategorySTApi,
        MergeApi,
        SplitApi,
        SplitPairingApi,
        SoldApi,
        MarkReturnApi,
        MigrationApi,
        EnableMLB,
        EnableMLBReceiving,
        EnableIxrovelReceiving,
        EnableVSReceiving,
        AmendmentApi,
        ContainerAmendmentApi,
        SkuSearchApi,
        RegisterApi,
        TagConvertApi,
        GS1PairingApi,
        VendorReturnApi,
        LocalSyncApi,
        SubWhTransferApi,
        ReturnReceivingApi,
        CrossWarehouseMigrationApi,
        ContainerMigrationApi,
        ECOMSalesReturnApi,
        STOIssuanceApi,
        ECOMIssuanceApi,
        WHRPOIssuanceApi,
        RDOIssuanceApi,
        GIIssuanceApi,
        OutletRPOIssuanceApi,
        STOAmendApi,
        ECOMAmendApi,
        WHRPOAmendApi,
        RDOAmendApi,
        GIAmendApi,
        OutletRPOAmendApi,
        ReceivingAmendApi,
        PosReceivingApi,
        TransferPairingApi,
        RfidQueryApi,
        ContainerTransferApi,
        ItemStatusApi,
        CrossWarehouseItemStatusApi
    }
}

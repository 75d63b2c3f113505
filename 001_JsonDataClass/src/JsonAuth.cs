/*
 * Holds one login or session record as a flat set of settable properties: identity and session
 * fields, device and client details, company details, location and warehouse assignment, many
 * boolean feature switches, version and link strings, sync settings and a few numeric mode values.
 * There is no logic beyond the constructor, which creates an empty Locations list. Every other
 * reference-type member, including Warehouses, Location and PrinterDetail, starts as null, so
 * readers must check them. Value-type members start at their defaults: false for the switches,
 * zero for the numbers and DateTime.MinValue for the dates. JsonAuthSimple carries only a username
 * and password pair.
 */
using JsonDataClass.HHT;
using System;
using System.Collections.Generic;

namespace JsonDataClass
{
    public class JsonAuth
    {
        /// <summary>
        /// Only Locations is created here. Warehouses is also a list but stays null, so code that
        /// adds to it must create it first.
        /// </summary>
        public JsonAuth()
        {
            Locations = new List<JsonLocation>();
        }

        /// <summary>
        /// UserId and SessionId start at 0, so on their own these properties cannot tell an unset
        /// value from a real zero.
        /// </summary>
        public int UserId { get; set; }
        public int SessionId { get; set; }
        public string Username { get; set; } 
        public string Password { get; set; } 
        /// <summary>
        /// HasAccess starts false on a new instance, so a reader that runs before it is set sees
        /// false.
        /// </summary>
        public bool HasAccess { get; set; } 
        public string DeviceId { get; set; }
        public string Token { get; set; } 
        public string IPAddress { get; set; }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceVer { get; set; }
        public string ClientVer { get; set; }
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyRegNo { get; set; }
        public string CompanyAddr { get; set; }
        public string CompanyPhoneNo { get; set; }
        public string CompanyFaxNo { get; set; }
        public string CompanyUrl { get; set; }
        public string AppMode { get; set; }
        public int GroupId { get; set; }
        /// <summary>
        /// TokenId is a long while TokenKey is an int, so copying a TokenId into an int field needs
        /// a cast and can overflow.
        /// </summary>
        public long TokenId { get; set; }
        public int TokenKey { get; set; }
        /// <summary>
        /// Validity and HasToken are independent bools with no link to Token or ValidTill, so each
        /// one must be set on its own.
        /// </summary>
        public bool Validity { get; set; }
        public bool HasToken { get; set; }
        public bool HasHQAccess { get; set; }
        /// <summary>
        /// LocationId and the Location object below are separate, and nothing here keeps them
        /// matched, so a caller that changes one must update the other.
        /// </summary>
        public int LocationId { get; set; }
                
        public JsonLocation Location { get; set; }
        /// <summary>
        /// Warehouse, WarehouseId and Warehouses are three separate ways of naming a warehouse, and
        /// none is derived from another.
        /// </summary>
        public string Warehouse { get; set; }
        public string SelfLocation { get; set; }
        public bool WarehouseUser { get; set; }
        public bool TechnicianUser { get; set; }
        public bool DeliveryUser { get; set; }
        /// <summary>
        /// ValidTill and StartDate are non-nullable, so a missing date shows up as
        /// DateTime.MinValue rather than as null.
        /// </summary>
        public DateTime ValidTill { get; set; }
        public DateTime StartDate { get; set; }

        public int Count { get; set; } 
        public int Posted { get; set; }
        public bool Billed { get; set; }
        public bool IsRFID { get; set; }
        public bool IsBinSuggestionPutaway { get; set; }
        public bool IsLannedor { get; set; }
        public bool BinLocCouple { get; set; }
        public bool Paid { get; set; }
        public string Remarks { get; set; }

        public bool Verified { get; set; }
        public int VerifyCode { get; set; }
        /// <summary>
        /// The three sync times also default to DateTime.MinValue, so a record that has never
        /// synced reads as that minimum date.
        /// </summary>
        public DateTime LastSync { get; set; }
        public DateTime LastSyncMobile { get; set; }
        public DateTime LastSyncBackend { get; set; }
        
        /// <summary>
        /// Used when a page shows a user's own locations; it may be empty
        /// but is never null on a newly built instance.
        /// </summary>
        public List<JsonLocation> Locations { get; set; }   //for Locations when user only page
        /// <summary>
        /// Warehouses is not created by the constructor, so it is null until assigned, unlike
        /// Locations.
        /// </summary>
        public List<string> Warehouses   {get; set;}
        public bool IsHq { get; set; }
        public bool EnableAutoMarkSold { get; set; }        
        public int WarehouseId { get; set; }
        /// <summary>
        /// Each Enable switch is an independent bool, and no rule ties related ones together; for
        /// example, EnableAdhocRegister can be true while EnableRegister is false.
        /// </summary>
        public bool EnableRegister { get; set; }
        public bool EnableAdhocRegister { get; set; }
        public bool EnableReceiving { get; set; }
        public bool EnableAdhocReceiving { get; set; }
        public bool EnablePairingReceiving { get; set; }
        public bool EnableAttachedReceiving { get; set; }
        public bool EnableTransferReceiving { get; set; }
        public bool EnableGrouping { get; set; }
        public bool EnableGroupTransfer { get; set; }
        public bool EnablePutaway { get; set; }
        public bool EnableOrderPutaway { get; set; }
        public bool EnablePicking { get; set; }
        public bool EnableTransferPicking { get; set; }
        public bool EnableAdhocPicking { get; set; }
        public bool EnableAdhocTransferPicking { get; set; }
        public bool EnablePickingList { get; set; }
        public bool EnableSorting { get; set; }
        public bool EnableIssuance { get; set; }
        public bool EnableTransfer { get; set; }
        public bool EnableAdhocIssuance { get; set; }
        public bool EnableInstantIssuance { get; set; }
        public bool EnableAdhocTransfer { get; set; }
        public bool EnableInstantTransfer { get; set; }
        public bool EnableTagConversion { get; set; }
        public bool EnableAdjustment { get; set; }
        public bool EnableMultipleBinNonRFID { get; set; }
        /// <summary>
        /// These per-document AcceptInvalid switches are separate from EnableAcceptInvalid further
        /// down, and the class never combines them.
        /// </summary>
        public bool EnableReturnReceivingAcceptInvalid { get; set; }
        public bool EnableSTOAcceptInvalid { get; set; }
        public bool EnableECOMAcceptInvalid { get; set; }
        public bool EnableRPOAcceptInvalid { get; set; }  
        public bool EnableOutletDOAcceptInvalid { get; set; }
        public bool EnableOutletGIAcceptInvalid { get; set; }
        public bool EnableGIIssuanceAcceptInvalid { get; set; }
        public bool EnableRDOIssuanceAcceptInvalid { get; set; }
        public bool EnablePairing { get; set; }
        public bool EnableFreePairing { get; set; }
        public bool EnablePacking { get; set; }
        public bool EnablePallet { get; set; }
        public bool EnableDisposal { get; set; }
        /// <summary>
        /// EnableStockTake sits apart from the Movement, Bin, SKU, Category and Full stock-take
        /// switches below, and turning it off does not clear them.
        /// </summary>
        public bool EnableStockTake { get; set; }
        public bool EnableMergeSplit { get; set; }
        public bool EnableLoanReturn { get; set; }
        public bool EnableMarkSold { get; set; }
        public bool EnableSalesReturn { get; set; }
        public bool EnableSuggestion { get; set; }
        public bool EnableCsrPcr { get; set; }
        /// <summary>
        /// ApkUpdate is a separate bool, not worked out from ApkVersion and Apk2Version, so a
        /// caller that changes a version string must set it too.
        /// </summary>
        public string ApkVersion { get; set; }  
        public string Apk2Version { get; set; }
        public bool ApkUpdate { get; set; }  
        public string ApkLink { get; set; }  
        public string MWLink { get; set; }
        public string ApiLink { get; set; }
        public string ApkLink2 { get; set; }
        public bool EnableSpaceUtilization { get; set; }
        public bool EnableChargeOut { get; set; }
        public bool EnableGenerate { get; set; }
        public bool EnableReceivingPutaway { get; set; }
        public bool EnableTransferPutaway { get; set; }
        public bool EnableProofOfDelivery { get; set; }
        public bool EnableAdHocPairing { get; set; }
        public bool EnableUOMConversion { get; set; }
        /// <summary>
        /// These stock-take variants are read one by one, so several can be true at once.
        /// </summary>
        public bool EnableMovementStockTake { get; set; }
        public bool EnableBinStockTake { get; set; }
        public bool EnableSKUStockTake { get; set; }
        public bool EnableCategoryStockTake { get; set; }
        public bool EnableFullStockTake { get; set; }
        /// <summary>
        /// EnableMerge and EnableSplit sit beside the combined EnableMergeSplit, and none of the
        /// three is computed from the others.
        /// </summary>
        public bool EnableMerge { get; set; }
        public bool EnableSplit { get; set; }
        public bool EnableSplitPairing { get; set; }

        public bool EnableSold { get; set; }
        public bool EnableMigration { get; set; }
        public bool EnableBinMigration { get; set; }
        public bool EnableCrossWarehouseMigration { get; set; }
        public bool EnableContainerMigration { get; set; }
        public bool EnableContainerTransfer { get; set; }
        public bool EnableItemStatusCheck { get; set; }
        public bool EnableCrossWarehouseItemStatusCheck { get; set; }
        public bool IsCYVERA { get; set; }
        public bool IsIxrovel { get; set; }
        public bool IsVS { get; set; }
        public bool EnableAmendment { get; set; }
        public bool EnableContainerAmendment { get; set; }
        public bool EnableSkuSearch { get; set; }
        public bool EnableMultipleOrderSelection { get; set; }
        public bool EnableAcceptInvalid { get; set; }
        public string FirebaseToken { get; set; }
        public bool EnableGS1Pairing { get; set; }
        public bool EnableVendorReturn { get; set; }
        public bool EnableLocalSync { get; set; }
        public bool EnableSubWhTransfer { get; set; }
        public bool EnableReturnReceiving { get; set; }
        public bool EnableECOMSalesReturn { get; set; }
        public bool EnableECOMIssuance { get; set; }
        public bool EnableSTOIssuance { get; set; }
        public bool EnableWHRPOIssuance { get; set; }
        public bool EnableRDOIssuance { get; set; }
        public bool EnableGIIssuance { get; set; }
        public bool EnableOutletRPOIssuance { get; set; }
        public bool EnableExcessPicking { get; set; }
        public bool EnableSTOAmend { get; set; }
        public bool EnableWHRPOAmend { get; set; }
        public bool EnableECOMAmend { get; set; }
        public bool EnableRDOAmend { get; set; }
        public bool EnableGIAmend { get; set; }
        public bool EnableOutletRPOAmend { get; set; }
        public bool EnableReceivingAmend { get; set; }
        public bool EnablePosReceiving { get; set; }
        public bool EnableTransferPairing { get; set; }
        public bool EnableRfidQuery { get; set; }
        public bool EnableCartonPairing { get; set; }
        public bool EnableTransferReturn { get; set; }
        public bool EnableCompleteDelivery { get; set; }

        public bool EnableProductCalling { get; set; }
        public bool EnableQuantityCheck { get; set; }

        public bool EnableContainerRegister { get; set; }
        public bool EnableContainerItemPairing { get; set; }
        public bool EnableContainerDecom { get; set; }
        /// <summary>
        /// AppSkuSelectionMode is a plain int with no enum behind it, so any value is accepted and
        /// a new instance starts at 0.
        /// </summary>
        public int AppSkuSelectionMode { get; set; }
        public bool EnablePairingSurplus { get; set; }
        public bool EnableStrictMarkSold { get; set; }
        public string MWVersion { get; set; }
        public string ApiVersion { get; set; }
        public string ApiRoute { get; set; }

        //for APK Sync Setting
        public bool EnableMarkSoldSync { get; set; }
        /// <summary>
        /// These batch sizes and sync times start at 0, and nothing here rejects zero or negative
        /// values.
        /// </summary>
        public bool EnableSerialSync { get; set; }
        public bool EnableReaderStatusSync { get; set; }
        public bool EnableShippingLabelPrinting { get; set; }
        public int SerialSyncBatch { get; set; }
        public int MarkSoldSyncBatch { get; set; }
        public bool EnableFullSync { get; set; }
        public int CloudSyncTime { get; set; }          //hour
        public int ReaderSyncTime { get; set; }         //minute
        /// <summary>
        /// RestartService and ForceSync are plain bools that stay as set until a caller resets
        /// them; this class never clears them.
        /// </summary>
        public bool RestartService { get; set; }
        public bool ForceSync { get; set; }
        /// <summary>
        /// These API fields hold strings only, and the class neither checks nor combines them with
        /// ApiLink or ApiRoute.
        /// </summary>
        public string GetSerialCountApi { get; set; }
        public string UpdateMarkSoldSyncApi { get; set; }
        public string GetSerialBySyncDateApi { get; set; }

        // For Local Middleware
        public int LocalHostPort { get; set; }
        /// <summary>
        /// RefreshToken is kept apart from Token, and neither is set or changed by this class.
        /// </summary>
        public string RefreshToken {get;set;}
        public int PickingListType { get; set; }
        public bool IsPickingListTrolleyRequired { get; set; }
        /// <summary>
        /// PrinterDetail is not created by the constructor, so it is null until assigned.
        /// </summary>
        public JsonPrinterDetail PrinterDetail { get; set; }
        public int MaxOrderPerTransaction { get; set; }
        public bool EnableMarkSoldCustomer { get; set; }
        public string OrderTypeSelection { get; set; }
        /// <summary>
        /// The explicit 0 matches the value an int gets anyway; it only makes the starting value
        /// visible.
        /// </summary>
        public int FifoPickingWarningType { get; set; } = 0;
        /// <summary>
        /// SpecificBinRestrictionType and ContainerTrackingMode are plain ints that default to 0,
        /// and no enum limits their values.
        /// </summary>
        public int SpecificBinRestrictionType { get; set; }
        public string GetMiddlewareSettingsApi { get; set; }
        public int ContainerTrackingMode { get; set; }
    }

    

    /// <summary>
    /// Carries just the two credential strings, both null until set. It shares no base type with
    /// JsonAuth, so values move between them only by copying.
    /// </summary>
    public class JsonAuthSimple
    {
        public string Username { get; set; } 
        public string Password { get; set; } 
    }
}

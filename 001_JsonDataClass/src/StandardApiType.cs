/*
 * Names twelve standard API kinds, each with DescriptionAttribute text that begins with Standard
 * and ends with API.
 */
using System;
using System.ComponentModel;

namespace JsonDataClass
{
    public enum StandardApiType
    {
        /// <summary>
        /// Members follow the alphabetical order of their descriptions and have implicit values 0
        /// to 11. Adding one in its alphabetical place renumbers every member after it.
        /// </summary>
        [Description("Standard Adjustment Type API")]
        StandardAdjustmentTypeApi,
        [Description("Standard Customer API")]
        StandardCustomerApi,
        [Description("Standard Inventory API")]
        StandardInventoryApi,
        [Description("Standard Item Master API")]
        StandardItemMasterApi,
        [Description("Standard Item Transaction API")]
        StandardItemTransactionApi,
        [Description("Standard Mark Sold API")]
        StandardMarkSoldApi,
        [Description("Standard Outbound API")]
        StandardOutboundApi,
        [Description("Standard Receiving API")]
        StandardReceivingApi,
        [Description("Standard Sales Return API")]
        StandardSalesReturnApi,
        [Description("Standard Serial API")]
        StandardSerialApi,
        [Description("Standard Site API")]
        StandardSiteApi,
        [Description("Standard Vendor API")]
        StandardVendorApi
    }
}

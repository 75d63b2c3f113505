/*
 * Four option enums; two of them share Update, Add and Delete, valued 0 to 2.
 */
namespace JsonDataClass
{
    public enum ReceivingDocType
    {
        Generate,
        Pairing
    }

    public enum PickingOrderDetailType
    {
        Update,
        Add,
        Delete
    }

    public enum ReservationOrderDetailType
    {
        Update,
        Add,
        Delete
    }

    public enum PickerAssignJobType
    {
        /// <summary>
        /// Starts at 1, which matches the SystemParameter.PickerAssignJobType default.
        /// </summary>
        ByLocation = 1,
        ByOrder
    }
}

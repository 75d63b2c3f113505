/*
 * Lifecycle state of one serial, named by its serial text and EPC, held as ten independent bool
 * flags. The type itself does not stop several of them being true together.
 */
namespace JsonDataClass.HHT
{
    public class JsonInvalidSerial
    {
        public string Serial { get; set; }
        public string EPC { get; set; }
        public bool IsActive { get; set; }
        public bool IsReceived { get; set; }
        public bool IsPutaway { get; set; }
        public bool IsReserved { get; set; }
        public bool IsPicked { get; set; }
        public bool IsIssued { get; set; }
        public bool IsTransferTransit { get; set; }
        public bool IsMissing { get; set; }
        public bool IsDisposed { get; set; }
        public bool IsWriteOff { get; set; }
    }
}

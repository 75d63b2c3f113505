/*
 * One reader setting: model name, buffer time and warehouse code.
 */
namespace JsonDataClass.Sync
{
    public class JsonReaderCfg
    {
        public string Model { get; set; }
        public double BufferTime { get; set; }
        public string WarehouseCode { get; set; }
    }
    }

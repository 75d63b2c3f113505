/*
 * Reply listing reader settings as JsonReaderCfg entries. The constructor starts Readers empty, so
 * a new instance already has a list.
 */
using System.Collections.Generic;

namespace JsonDataClass.Sync
{
    public  class JsonReaderCfgResponse
    {
        public JsonReaderCfgResponse()
        {
            Readers = new List<JsonReaderCfg>();
        }

        public List<JsonReaderCfg> Readers { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}

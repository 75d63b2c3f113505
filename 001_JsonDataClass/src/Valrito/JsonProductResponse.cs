/*
 * Shapes for product record JSON. JsonProductResponse returns records with a message and a success
 * flag, and JsonProductRecords wraps the same JsonRecord type under ProductRecords. Each
 * JsonRecord carries stock order, delivery note, part, batch and charge numbers with decimal
 * quantities; both wrappers start their lists empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.Valrito
{
    public class JsonProductResponse
    {
        public JsonProductResponse()
        {
            Records = new List<JsonRecord>();
        }

        public string Message { get; set; }

        public bool Success { get; set; }

        public List<JsonRecord> Records { get; set; }
    }

    public class JsonProductRecords
    {
        public JsonProductRecords()
        {
        ProductRecords = new List<JsonRecord>();
        }
        public List<JsonRecord> ProductRecords { get; set; }
    }

    public class JsonRecord
    {
        public string StockOrderNumber { get; set; }
        public string DeliveryNoteNumber { get; set; }
        public string PartNumber { get; set; }
        public string BatchNumber { get; set; }
        /// <summary>
        /// ProductRecordId is a long and reads as 0 when absent.
        /// </summary>
        public long ProductRecordId { get; set; }
        public string ChargeNumber { get; set; }
        public decimal Quantity { get; set; }
        public decimal ReceivedQty { get; set; }
    }
    }

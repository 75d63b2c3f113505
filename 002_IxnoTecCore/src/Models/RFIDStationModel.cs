/*
 * Pairs a station with the live ReaderModel objects of its readers. The nested DTOs copy only
 * names, description, address and the Nedap and connection flags, so the links and events of the
 * live readers stay out of the answer.
 */
using System.Collections.Generic;

namespace IxnoTec.Core.Models
{
    /// <summary>
    /// A station with its live readers. RFIDStationDto and ReaderDto are what api/stations
    /// returns of it.
    /// </summary>
    public class RFIDStationModel
    {
        public RFIDStationModel()
        {
            // Readers starts empty, so readers can be added without a null check.
            Readers = new List<ReaderModel>();
        }

        public int StationId { get; set; }
        public string StationName { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public List<ReaderModel> Readers { get; set; }

        public class RFIDStationDto
        {
            public string StationName { get; set; }
            public string Description { get; set; }
            public List<ReaderDto> Readers { get; set; }
        }

        public class ReaderDto
        {
            public string ReaderName { get; set; }
            public string IPAddress { get; set; }
            public bool IsNedap { get; set; }
            public bool IsConnected { get; set; }
        }
    }
}

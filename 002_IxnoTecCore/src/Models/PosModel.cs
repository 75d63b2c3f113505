/*
 * Holds an id, an enabled flag and a nullable start date.
 */
using System;

namespace IxnoTec.Core.Models
{
    public class PosModel
    {
        public Int32 PosId { get; set; }
        public bool IsEnabled { get; set; }
        public DateTime? StartDate { get; set; }
    }
}

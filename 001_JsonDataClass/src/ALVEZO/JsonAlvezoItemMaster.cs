/*
 * Wraps a nullable list of item master detail records under Details.
 */
using System.Collections.Generic;

namespace JsonDataClass.ALVEZO
{
    public class JsonAlvezoItemMaster
    {
        public List<JsonAlvezoItemMasterDetail>? Details { get; set; }
    }
}

using System;

namespace IxnoTec.Core.Models
{
    //Configuración de la api
    public class ApiSettings
    {
        /// <summary>
        /// Version string of the API.
        /// </summary>
        public string Version { get; set; }
    }
}

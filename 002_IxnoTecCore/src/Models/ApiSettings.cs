using System;

namespace IxnoTec.Core.Models
{
    //Configuraci贸n de la api
    public class ApiSettings
    {
        /// <summary>
        /// Version string of the API.
        /// </summary>
        public string Version { get; set; }
    }
}

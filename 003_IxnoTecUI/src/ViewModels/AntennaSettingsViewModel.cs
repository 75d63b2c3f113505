/*
 * Wraps a list of antenna models passed in at construction, storing that same list reference.
 */
using IxnoTec.Core.Models;

namespace IxnoTec.UI.ViewModels
{
    public class AntennaSettingsViewModel
    {
        public List<AntennaModel> Antennas { get; set; }

        public AntennaSettingsViewModel(List<AntennaModel> antennas)
        {
            Antennas = antennas;
        }
    }
}

/*
 * Holds a serial string, an EPC string and an attempt count. The class declares PropertyChanged
 * and OnPropertyChanged, but its three properties are plain auto-properties, so setting them
 * raises no event.
 */
using System.ComponentModel;

namespace JsonDataClass.HHT
{
    public class JsonStockTakeSerial : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Serial { get; set; }
        public string EPC { get; set; }
        public int Attempt { get; set; }
    }
}

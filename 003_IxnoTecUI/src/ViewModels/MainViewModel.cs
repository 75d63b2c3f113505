/*
 * Holds the two version strings the main window shows and builds the five views once in its
 * constructor. Only the version setters raise PropertyChanged. The view properties are get-only
 * and raise no change notice.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IxnoTec.UI.Views;
using JsonDataClass.Mongo;

namespace IxnoTec.UI.ViewModels
{
    /// <summary>
    /// The main window's footer versions and its five views. The views are made once here, so each
    /// keeps its lines and fields while another view is shown.
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
        private string _appVersion;
        private string _systemVersion;

        /// <summary>
        /// The views resolve their services from App.Services as they are built, so that provider
        /// must exist before this runs. A null appSettings leaves the settings view's fields empty.
        /// </summary>
        public MainViewModel(AppSettings appSettings)
        {
            // Each log view registers its hub handler in its constructor, so making them only here
            // registers each handler once.
            SyncUserControl = new SyncUserControl();
            ReaderUserControl = new ReaderUserControl();
            AlarmUserControl = new AlarmUserControl();
            InfoUserControl = new InfoUserControl();
            SettingsUserControl = new SettingsUserControl(appSettings);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                _appVersion = value;
                // Raised on every set, even when the new value equals the old one.
                OnPropertyChanged();
            }
        }

        public string SystemVersion
        {
            get { return _systemVersion; }
            set
            {
                _systemVersion = value;
                OnPropertyChanged();
            }
        }

        public SyncUserControl SyncUserControl { get; }
        public ReaderUserControl ReaderUserControl { get; }
        public AlarmUserControl AlarmUserControl { get; }
        public InfoUserControl InfoUserControl { get; }
        public SettingsUserControl SettingsUserControl { get; }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the setter's property name, for example "AppVersion".
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

using System;
using System.Windows;
using System.Windows.Input;

namespace IxnoTec.UI.CustomMessageBox
{
    /// <summary>
    /// The styled dialog behind MaterialMessageBox, CustomMaterialMessageBox and AlertHelper. The
    /// callers set the title, message, colours and button visibility on the named elements, then
    /// show it modally and read Result.
    /// </summary>
    public partial class MessageBoxWindow : Window, IDisposable
    {
        private bool _isClosed;

        /// <summary>
        /// Set only by the two buttons; closing the window another way leaves the default, None.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public MessageBoxWindow()
        {
            InitializeComponent();
            Closed += MessageBoxWindow_Closed;
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            Close();
        }

        /// <summary>
        /// The window has no system title bar, so the coloured title strip is where it is dragged.
        /// </summary>
        private void TitleBackgroundPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void MessageBoxWindow_Closed(object sender, EventArgs e)
        {
            _isClosed = true;
        }

        /// <summary>
        /// Closes the window if it is still open, for example when filling it in threw before it
        /// was shown, so it does not stay in the application's window list.
        /// </summary>
        public void Dispose()
        {
            if (!_isClosed)
            {
                Close();
            }
            Closed -= MessageBoxWindow_Closed;
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Modal alert window whose constructor fills the message text and shows or hides Cancel; each
 * button handler records its choice in Result and closes the window.
 */
using System.Windows;

namespace IxnoTec.UI.CustomMessageBox
{        
    public partial class AlertMessageBoxWindow : Window
    {
        public MessageBoxResult Result { get; set; }

        public AlertMessageBoxWindow(string text, bool showCancel = false)
        {
            InitializeComponent();
            messageBlock.Text = text;
            // Hidden, not Collapsed, keeps the button's layout space.
            cancelBtn.Visibility = showCancel ? Visibility.Visible : Visibility.Hidden;
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            this.Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            this.Close();
        }
    }
}

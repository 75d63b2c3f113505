/*
 * Shows a dark-styled alert (white text, black content, gray title and border) with an optional
 * Cancel button and waits for it to close.
 */
using System.Windows.Media;
using System.Windows;
using IxnoTec.UI.CustomMessageBox;

namespace IxnoTec.UI.Helpers
{
    public class AlertHelper
    {
        public static void ShowAlert(string title, string message, bool showCancel = false)
        {
            // The nested initializers set properties on the window's existing elements rather than
            // replacing them.
            CustomMaterialMessageBox messageBox = new CustomMaterialMessageBox
            {
                TxtMessage = { Text = message, Foreground = Brushes.White },
                TxtTitle = { Text = title, Foreground = Brushes.White },
                MainContentControl = { Background = Brushes.Black },
                TitleBackgroundPanel = { Background = Brushes.Gray },
                BorderBrush = Brushes.Gray,
                BtnCancel = { Visibility = showCancel ? Visibility.Visible : Visibility.Hidden },
                BtnOk ={ Foreground = Brushes.Black }
            };
            // Blocks until closed; the user's choice is not returned.
            messageBox.Show();
        }
    }
}

/*
 * Static helpers that build a MessageBoxWindow, style its title bar, border and text, show it
 * modally and dispose it once it closes. Show, ShowError and ShowWarning differ only in default
 * title and colour (the RGB brush, red, orange); they hide Cancel and return nothing. The
 * ShowWithCancel overloads leave Cancel as the window sets it and reduce the window's Result to OK
 * or Cancel. Every method except the two Show overloads catches any exception and falls back to
 * the standard WPF message box. The isRTL flag on each mirrors the whole window.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace IxnoTec.UI.CustomMessageBox
{
    public sealed class MaterialMessageBox
    {
        #region Constants            
        /// <summary>
        /// Caption and title bar text for the overloads that take no title.
        /// </summary>
        private const string MessageBoxTitle = "Message";
        #endregion

        #region Static functions       
        /// <summary>
        /// Information box with the default title; there is no try/catch here, so a failure
        /// creating or showing the window reaches the caller.
        /// </summary>
        public static void Show(string message, bool isRTL = false)
        {
            // The using block disposes the window once ShowDialog returns, after the user has
            // closed it.
            using (var messageBoxWindow = new MessageBoxWindow())
            {
                messageBoxWindow.Title = MessageBoxTitle;
                messageBoxWindow.TxtTitle.Text = MessageBoxTitle;
                messageBoxWindow.TxtMessage.Text = message;
                // Title panel and border get matching brushes, each a new instance.
                messageBoxWindow.TitleBackgroundPanel.Background = new SolidColorBrush(Color.FromRgb(3, 169, 244));
                messageBoxWindow.BorderBrush = new SolidColorBrush(Color.FromRgb(3, 169, 244));
                // Single-button box: Hidden removes Cancel from view but still reserves its layout
                // space.
                messageBoxWindow.BtnCancel.Visibility = Visibility.Hidden;
                // FlowDirection set on the window is inherited by its content, so the whole layout
                // mirrors, not just the text.
                if (isRTL)
                    messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                // Focus is requested on OK before ShowDialog, which blocks here until the window
                // closes.
                messageBoxWindow.BtnOk.Focus();
                messageBoxWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Same as the overload above but with the caller's title in caption and title bar; the
        /// argument order is message, then title.
        /// </summary>
        public static void Show(string message, string title, bool isRTL = false)
        {
            using (var messageBoxWindow = new MessageBoxWindow())
            {
                messageBoxWindow.Title = title;
                messageBoxWindow.TxtTitle.Text = title;
                messageBoxWindow.TxtMessage.Text = message;
                messageBoxWindow.TitleBackgroundPanel.Background = new SolidColorBrush(Color.FromRgb(3, 169, 244));
                messageBoxWindow.BorderBrush = new SolidColorBrush(Color.FromRgb(3, 169, 244));
                messageBoxWindow.BtnCancel.Visibility = Visibility.Hidden;
                if (isRTL)
                    messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                messageBoxWindow.BtnOk.Focus();
                messageBoxWindow.ShowDialog();
            }
        }
        
        /// <summary>
        /// Red error box with a fixed title of Error. If anything in the try block throws, the
        /// standard WPF MessageBox shows the same text instead, so the error is still reported.
        /// </summary>
        public static void ShowError(string errorMessage, bool isRTL = false)
        {
            try
            {
                using (var messageBoxWindow = new MessageBoxWindow())
                {
                    messageBoxWindow.Title = "Error";
                    messageBoxWindow.TxtTitle.Text = "Error";
                    messageBoxWindow.TxtMessage.Text = errorMessage;
                    messageBoxWindow.TitleBackgroundPanel.Background = System.Windows.Media.Brushes.Red;
                    messageBoxWindow.BorderBrush = System.Windows.Media.Brushes.Red;
                    messageBoxWindow.BtnCancel.Visibility = Visibility.Hidden;
                    if (isRTL)
                        messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                    messageBoxWindow.BtnOk.Focus();
                    messageBoxWindow.ShowDialog();
                }
            }
            catch (Exception)
            {
                // The fallback shows only the message, without title or colour.
                System.Windows.MessageBox.Show(errorMessage);
            }
        }

        /// <summary>
        /// Titled variant of ShowError; its fallback box drops errorTitle and shows only the
        /// message.
        /// </summary>
        public static void ShowError(string errorMessage, string errorTitle, bool isRTL = false)
        {
            try
            {
                using (var messageBoxWindow = new MessageBoxWindow())
                {
                    messageBoxWindow.Title = errorTitle;
                    messageBoxWindow.TxtTitle.Text = errorTitle;
                    messageBoxWindow.TxtMessage.Text = errorMessage;
                    messageBoxWindow.TitleBackgroundPanel.Background = System.Windows.Media.Brushes.Red;
                    messageBoxWindow.BorderBrush = System.Windows.Media.Brushes.Red;
                    messageBoxWindow.BtnCancel.Visibility = Visibility.Hidden;
                    if (isRTL)
                        messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                    messageBoxWindow.BtnOk.Focus();
                    messageBoxWindow.ShowDialog();
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(errorMessage);
            }
        }        

        /// <summary>
        /// Orange warning box with a fixed title of Warning, falling back to the standard message
        /// box on failure.
        /// </summary>
        public static void ShowWarning(string warningMessage, bool isRTL = false)
        {
            try
            {
                using (var messageBoxWindow = new MessageBoxWindow())
                {
                    messageBoxWindow.Title = "Warning";
                    messageBoxWindow.TxtTitle.Text = "Warning";
                    messageBoxWindow.TxtMessage.Text = warningMessage;
                    messageBoxWindow.TitleBackgroundPanel.Background = System.Windows.Media.Brushes.Orange;
                    messageBoxWindow.BorderBrush = System.Windows.Media.Brushes.Orange;
                    messageBoxWindow.BtnCancel.Visibility = Visibility.Hidden;
                    if (isRTL)
                        messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                    messageBoxWindow.BtnOk.Focus();
                    messageBoxWindow.ShowDialog();
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(warningMessage);
            }
        }

        public static void ShowWarning(string warningMessage, string warningTitle, bool isRTL = false)
        {
            try
            {
                using (var messageBoxWindow = new MessageBoxWindow())
                {
                    messageBoxWindow.Title = warningTitle;
                    messageBoxWindow.TxtTitle.Text = warningTitle;
                    messageBoxWindow.TxtMessage.Text = warningMessage;
                    messageBoxWindow.TitleBackgroundPanel.Background = System.Windows.Media.Brushes.Orange;
                    messageBoxWindow.BorderBrush = System.Windows.Media.Brushes.Orange;
                    messageBoxWindow.BtnCancel.Visibility = Visibility.Hidden;
                    if (isRTL)
                        messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                    messageBoxWindow.BtnOk.Focus();
                    messageBoxWindow.ShowDialog();
                }
            }
            catch (Exception)
            {
                // Unlike the error fallbacks, this one keeps the caller's title.
                System.Windows.MessageBox.Show(warningMessage, warningTitle);
            }
        }

        /// <summary>
        /// Dark variant: white text on a black content area with a gray title bar and border.
        /// Cancel's visibility is left as MessageBoxWindow sets it. Returns OK only when the
        /// window's Result is OK.
        /// </summary>
        public static MessageBoxResult ShowWithCancel(string message, bool isRTL = false)
        {
            try
            {
                using (var messageBoxWindow = new MessageBoxWindow())
                {
                    messageBoxWindow.Title = MessageBoxTitle;
                    messageBoxWindow.TxtTitle.Text = MessageBoxTitle;
                    messageBoxWindow.TxtTitle.Foreground = Brushes.White;
                    messageBoxWindow.TxtMessage.Text = message;
                    messageBoxWindow.TxtMessage.Foreground = Brushes.White;
                    messageBoxWindow.MainContentControl.Background = Brushes.Black;
                    messageBoxWindow.TitleBackgroundPanel.Background = Brushes.Gray;
                    messageBoxWindow.BorderBrush = Brushes.Gray;

                    if (isRTL)
                        messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                    messageBoxWindow.BtnOk.Focus();
                    messageBoxWindow.ShowDialog();

                    // Any Result other than OK, such as None or No, becomes Cancel, so callers
                    // only need to test for OK.
                    return messageBoxWindow.Result == MessageBoxResult.OK
                       ? MessageBoxResult.OK
                       : MessageBoxResult.Cancel;
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(message);
                // A failure counts as a refusal: the plain box only informs, and the caller gets
                // Cancel.
                return MessageBoxResult.Cancel;
            }
        }

        /// <summary>
        /// Takes title before message, the reverse of Show(message, title). A call with two
        /// strings, as in UpdateHelper, can only bind here, because the other overloads need a bool
        /// second. Also sets black OK-button text, which the untitled dark overload does not.
        /// </summary>
        public static MessageBoxResult ShowWithCancel(string title, string message, bool isRTL = false)
        {
            try
            {
                using (var messageBoxWindow = new MessageBoxWindow())
                {
                    messageBoxWindow.Title = title;
                    messageBoxWindow.TxtTitle.Text = title;
                    messageBoxWindow.TxtTitle.Foreground = Brushes.White;
                    messageBoxWindow.TxtMessage.Text = message;
                    messageBoxWindow.TxtMessage.Foreground = Brushes.White;
                    messageBoxWindow.MainContentControl.Background = Brushes.Black;
                    messageBoxWindow.TitleBackgroundPanel.Background = Brushes.Gray;
                    messageBoxWindow.BtnOk.Foreground = Brushes.Black;
                    messageBoxWindow.BorderBrush = Brushes.Gray;

                    if (isRTL)
                        messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                    messageBoxWindow.BtnOk.Focus();
                    messageBoxWindow.ShowDialog();

                    return messageBoxWindow.Result == MessageBoxResult.OK
                       ? MessageBoxResult.OK
                       : MessageBoxResult.Cancel;
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(message);
                return MessageBoxResult.Cancel;
            }
        }

        /// <summary>
        /// With just a message and one bool, C# picks the (message, isRTL) overload because it
        /// needs no default argument, so isError is reached only when isRTL is also passed or
        /// isError is named.
        /// </summary>
        public static MessageBoxResult ShowWithCancel(string message, bool isError, bool isRTL = false)
        {
            try
            {
                using (var messageBoxWindow = new MessageBoxWindow())
                {
                    messageBoxWindow.Title = MessageBoxTitle;
                    messageBoxWindow.TxtTitle.Text = MessageBoxTitle;
                    messageBoxWindow.TxtMessage.Text = message;
                    // isError chooses red; otherwise the same RGB(3, 169, 244) brush as Show. For
                    // example, ShowWithCancel(msg, true, false) gets a red title bar and border.
                    messageBoxWindow.TitleBackgroundPanel.Background = (isError ? Brushes.Red : new SolidColorBrush(Color.FromRgb(3, 169, 244)));
                    messageBoxWindow.BorderBrush = (isError ? Brushes.Red : new SolidColorBrush(Color.FromRgb(3, 169, 244)));

                    if (isRTL)
                        messageBoxWindow.FlowDirection = FlowDirection.RightToLeft;
                    messageBoxWindow.BtnOk.Focus();
                    messageBoxWindow.ShowDialog();

                    return messageBoxWindow.Result == MessageBoxResult.OK 
                        ? MessageBoxResult.OK 
                        : MessageBoxResult.Cancel;
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show(message);
                return MessageBoxResult.Cancel;
            }
        }
        #endregion
    }
}

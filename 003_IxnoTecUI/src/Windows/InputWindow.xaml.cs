using System.Windows;

namespace IxnoTec.UI.Windows
{
    /// <summary>
    /// Asks for the settings password. The caller shows it with ShowDialog and then reads
    /// Password, which is null after Cancel or when the window is closed another way.
    /// </summary>
    public partial class InputWindow : Window
    {
        public string Password { get; private set; }

        public InputWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts in the box, so the password can be typed and confirmed with Enter.
            passwordPwdBox.Focus();
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            Password = passwordPwdBox.Password;
            DialogResult = true;
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Password = null;
            DialogResult = false;
        }
    }
}

/*
 * Displays a caption set at construction. UpdateText changes it later from any thread by running
 * the assignment through Dispatcher.Invoke.
 */
using System.Windows;

namespace IxnoTec.UI.Windows
{
    public partial class SpinnerWindow : Window
    {
        public SpinnerWindow(string text)
        {
            InitializeComponent();
            spinnerText.Text = text;
        }

        public void UpdateText(string text)
        {
            Dispatcher.Invoke(() => spinnerText.Text = text);
        }
    }
}

/*
 * Gives the shared message box window a parameterless, blocking modal Show.
 */
namespace IxnoTec.UI.CustomMessageBox
{
    public class CustomMaterialMessageBox : MessageBoxWindow
    {
        public void Show()
        {
            this.ShowDialog();
        }
    }
}

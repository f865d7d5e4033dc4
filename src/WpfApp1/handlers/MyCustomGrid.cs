using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfApp1.handlers
{
    /// <summary>
    /// A window's head panel: a left-button press on it drags the window.
    /// </summary>
    public class MyCustomGrid : Grid
    {
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            Window.GetWindow(this)?.DragMove();
        }
    }
}

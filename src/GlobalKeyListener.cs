/*
 * Static class pairing a start method with a preview key-down handler; neither method body
 * contains any statements.
 */
using System.Windows;
using System.Windows.Input;
using WpfApp1;

public static class GlobalKeyListener
{
    public static void StartListening()
    {
    }

    private static void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
    {
    }
}

/*
 * Shows a splash window for three seconds, then runs the normal startup and hooks window
 * activation so that it starts the global key listener.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using WpfApp1.handlers;

namespace WpfApp1
{
   /// <summary>
   /// Interaction logic for App.xaml
   /// </summary>
   public partial class App : Application
   {
      protected override async void OnStartup(StartupEventArgs e)
      {
         SplashScreenWindow splashScreen = new SplashScreenWindow();
         splashScreen.Show();

         await Task.Delay(3000); /* 3000 мс = 3 секунды */

         splashScreen.CloseSplash();
         base.OnStartup(e);
         // This is subscribed only after the splash closes, so activations during the delay do not
         // start the listener.
         Activated += Application_Activated;
      }

      private void Application_Activated(object sender, EventArgs e)
      {
         GlobalKeyListener.StartListening();
      }
   }
}

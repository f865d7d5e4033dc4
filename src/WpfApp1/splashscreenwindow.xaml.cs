using System;
using System.Threading.Tasks;
using System.Windows;

namespace WpfApp1
{
    /// <summary>
    /// Логика взаимодействия для SplashScreenWindow.xaml
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public SplashScreenWindow()
        {
            InitializeComponent();
            VersionText.Text = GetAppVersion();

        }
        public void CloseSplash()
        {
            // Dispatcher.Invoke lets this be called from a non-UI thread. The fade takes 20 steps
            // of 0.05 every 50 ms, about 1 second, before the window closes.
            this.Dispatcher.Invoke(async () =>
            {
                // Устанавливаем начальное значение непрозрачности
                Opacity = 1.0;

                // Плавное уменьшение непрозрачности окна от 1.0 до 0
                while (Opacity > 0.0)
                {
                    await Task.Delay(50); // Задержка между шагами
                    Opacity -= 0.05; // Уменьшение непрозрачности (шаг 0.05)
                }

                // Закрытие окна после завершения анимации
                this.Close();
            });

        }

        public static string GetAppVersion()
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return string.Format("v{0}.{1}.{2}", version.Major, version.Minor, version.Build);
        }

    }
}

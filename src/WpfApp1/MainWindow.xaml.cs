/*
 * Hosts the player window, which ties together three things: a LibVLC media player drawn in
 * videoView, a view model for bindings, and a hot-key manager that receives all keyboard input.
 * Mouse handlers on the channel list, group list and menus build synthetic KeyEventArgs (Return,
 * Left, Right or Escape) and pass them to that manager's Command method, so mouse and keyboard
 * share one path. The player's Playing, Paused and Stopped events swap the play/pause icon on the
 * dispatcher thread. A one-second timer refreshes the clock text only when the minute changes. A
 * five-second dispatcher timer fades the bottom menu out after the cursor leaves it or stops
 * moving.
 */
using LibVLCSharp.Shared;
using Newtonsoft.Json;
using Setting;
using System;
using System.Diagnostics;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WpfApp1.helpers;
using System.Windows.Media.Imaging;
using System.Runtime.CompilerServices;
using LibVLCSharp.WPF;
using WpfApp1.handlers;
using Panel = System.Windows.Controls.Panel;
using Timer = System.Timers.Timer;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Handlers;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using MediaPlayer = LibVLCSharp.Shared.MediaPlayer;


namespace WpfApp1
{
   public partial class MainWindow : Window, INotifyPropertyChanged
   {
      /// <summary>
      /// Both are created once in the constructor and handed to the hot-key manager, so every
      /// playback path drives this same player.
      /// </summary>
      private LibVLC? _libVLC;
      private MediaPlayer? _mediaPlayer;

      /// <summary>
      /// Loads the playlist providers into the view model and restores playback at load, and it
      /// reloads the providers after the settings dialog closes.
      /// </summary>
      private MainWindowMethods methods = new MainWindowMethods();
      private MainViewModel viewModel;
      private Handlers.CenterManagerHotKey _CenterManagerHotKey = new Handlers.CenterManagerHotKey();

      /// <summary>
      /// Token source for the pending ToggleMargin delay. Each call replaces it, so only the most
      /// recent request can reach its animation.
      /// </summary>
      CancellationTokenSource? _cts;
      /// <summary>
      /// A group-list double-click sets this so that the MouseUp which follows it sends nothing.
      /// </summary>
      bool is_dbl_click_group = false;

      public MainWindow()
      {
         InitializeComponent();
         // Settings are loaded before anything reads them, including SelectLanguage below and the
         // restore in wnd_Loaded.
         AppSettings.Load();


         // Places the resize polygon in row 2, column 2 of the video grid. The ZIndex of 100 keeps
         // it above the other children there.
         var resizePolygon = new ResizeElement.ResizePolygon(this);
         Polygon polygon = resizePolygon.GetPolygon();
         VideoGrid.Children.Add(polygon);

         Grid.SetRow(polygon, 2);
         Grid.SetColumn(polygon, 2);
         Panel.SetZIndex(polygon, 100);

         // The player must exist before _CenterManagerHotKey.Init, which receives it along with
         // the LibVLC instance.
         _libVLC = new LibVLC();
         _mediaPlayer = new MediaPlayer(_libVLC);
         videoView.MediaPlayer = _mediaPlayer;

         videoView.MediaPlayer.Playing += MediaPlayer_Playing;
         videoView.MediaPlayer.Paused += MediaPlayer_Paused;
         videoView.MediaPlayer.Stopped += MediaPlayer_Stopped;

         // viewModel is read back from DataContext so that bindings and code-behind use one
         // instance. It must be set before Init, which takes its ChannelListData and
         // GroupListData.
         DataContext = new MainViewModel();
         viewModel = (MainViewModel)DataContext;

         _CenterManagerHotKey.Init(
             wnd,
             _mediaPlayer,
             _libVLC,
             LeftMenu,
             channelList,
             groupList,
             playlistList,
             viewModel.ChannelListData,
             viewModel.GroupListData,
             BlockMouseClick,
             CloseMenuAria
         );

         // Starts with the play icon, which matches a player that has no media running yet.
         viewModel.IconPath = new BitmapImage(new Uri("pack://application:,,,/Resources/play.png"));

         // InitializeTimer must come first, because the mouse-tracking handlers start and stop
         // _hideMenuTimer.
         InitializeTimer();
         SetupMouseTracking();

         // The timer ticks every second, but the text changes once a minute. The direct call below
         // fills the clock before the first tick.
         _timer = new Timer(1000); /* 1 секунда */
         _timer.Elapsed += TimerElapsed;
         _timer.AutoReset = true;
         _timer.Start();
         UpdateTimeIfMinuteChanged();

         // Subscribing before SwitchLanguage means the menu headers are refreshed if that call
         // raises LanguageChanged.
         LanguageManager.LanguageChanged += OnLanguageChanged;

         LanguageManager.SwitchLanguage(AppSettings.SelectLanguage);

      }

      /// <summary>
      /// These menu headers are assigned in code from application resources, so they must be
      /// reassigned on every language switch.
      /// </summary>
      private void OnLanguageChanged()
      {
         player_openHelp.Header = Application.Current.Resources["MainWindow.HelpMenu.OpenHelpPage"];
         player_about.Header = Application.Current.Resources["MainWindow.HelpMenu.About"];
      }

      /// <summary>
      /// LibVLC raises player events off the UI thread, so the icon change is marshalled through
      /// Dispatcher.Invoke. OnLoad reads the image fully during EndInit.
      /// </summary>
      private void MediaPlayer_Stopped(object sender, EventArgs e)
      {
         Application.Current.Dispatcher.Invoke(() =>
         {
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri("pack://application:,,,/Resources/play.png");
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;  // Обеспечиваем оптимальную загрузку
            bitmapImage.EndInit();

            viewModel.IconPath = bitmapImage;
         });
      }

      /// <summary>
      /// A paused player shows the play icon, the same as a stopped one.
      /// </summary>
      private void MediaPlayer_Paused(object sender, EventArgs e)
      {

         Application.Current.Dispatcher.Invoke(() =>
         {
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri("pack://application:,,,/Resources/play.png");
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;  // Обеспечиваем оптимальную загрузку
            bitmapImage.EndInit();

            viewModel.IconPath = bitmapImage;
         });
      }

      /// <summary>
      /// While media is playing, the button shows the pause icon.
      /// </summary>
      private void MediaPlayer_Playing(object sender, EventArgs e)
      {
         Application.Current.Dispatcher.Invoke(() =>
         {
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            bitmapImage.UriSource = new Uri("pack://application:,,,/Resources/pause.png");
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;  // Обеспечиваем оптимальную загрузку
            bitmapImage.EndInit();

            viewModel.IconPath = bitmapImage;
         });
      }

      private void channalList_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
      }

      private async void wnd_Loaded(object sender, RoutedEventArgs e)
      {

         methods.LoadPlaylistProviders(viewModel);
         // This runs after the constructor has initialised the hot-key manager that
         // RestorePlayStartup receives.
         methods.RestorePlayStartup(_CenterManagerHotKey);

      }

      /// <summary>
      /// Opens settings modally. The providers are reloaded only after the dialog closes, so
      /// changes made there reach the lists.
      /// </summary>
      private void Button_Click(object sender, RoutedEventArgs e)
      {
         Setting setting = new Setting();
         setting.ShowDialog();
         methods.LoadPlaylistProviders(viewModel);
      }

      /// <summary>
      /// Every key pressed in the window goes to the hot-key manager and is marked handled, so no
      /// focused control processes it itself.
      /// </summary>
      private void Disable_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         _CenterManagerHotKey.Command(e);
         e.Handled = true;

      }

      private void wnd_Closing(object sender, CancelEventArgs e)
      {
         // Persists the settings before the window closes.
         AppSettings.Save();
      }

      /// <summary>
      /// Toggles maximised state. The border is 5 when maximised and 0 when normal.
      /// </summary>
      private async void Button_Click_1(object sender, RoutedEventArgs e)
      {
         if (this.WindowState == WindowState.Maximized)
         {
            this.WindowState = WindowState.Normal;
            BorderWindow.BorderThickness = new Thickness(0);
         }
         else
         {
            this.WindowState = WindowState.Maximized;
            BorderWindow.BorderThickness = new Thickness(5);
         }
      }

      /// <summary>
      /// Waits delay milliseconds, then plays the expand or collapse storyboard on videoView. Each
      /// call cancels the previous wait. For example, two header leaves 1 s apart with the default
      /// 2000 ms delay produce one collapse, 2 s after the second leave.
      /// </summary>
      private async Task ToggleMargin(Boolean is_show = true, int delay = 2000)
      {
         // Отменяем предыдущий таймер, если он был
         _cts?.Cancel();
         _cts = new CancellationTokenSource();

         try
         {
            // A cancelled delay throws TaskCanceledException. It is caught below, so a superseded
            // call ends without animating.
            await Task.Delay(delay, _cts.Token);


            Storyboard marginAnimation = (Storyboard)FindResource("MarginExpandAnimation");

            if (!is_show)
            {
               marginAnimation = (Storyboard)FindResource("MarginCollapseAnimation");
            }


            // The storyboards come from resources, so their target is set here before each Begin.
            Storyboard.SetTarget(marginAnimation, videoView);
            marginAnimation.Begin();
         }
         catch (TaskCanceledException)
         {
         }
      }

      private async void MouseTop_MouseEnter(object sender, MouseEventArgs e)
      {
         // The expand runs at once, with delay 0, and only when the top margin is still 0.
         if (videoView.Margin.Top == 0)
         {
            await ToggleMargin(true, 0);
         }
      }

      private void Button_Click_3(object sender, RoutedEventArgs e)
      {
         if (this.WindowState == WindowState.Minimized)
         {
            this.WindowState = WindowState.Normal;
         }
         else
         {
            this.WindowState = WindowState.Minimized;
         }
      }

      private void Button_Click_4(object sender, RoutedEventArgs e)
      {
         // The pin state is shown through TackStatus opacity: 0.9 when topmost and 0.3 when not.
         if (this.Topmost)
         {
            this.Topmost = false;
            TackStatus.Opacity = 0.3;
         }
         else
         {
            this.Topmost = true;
            TackStatus.Opacity = 0.9;
         }
      }

      private void TG_KeyDown(object sender, KeyEventArgs e)
      {
      }

      private void TG_MouseUp(object sender, MouseButtonEventArgs e)
      {
         string telegramChannelUrl = "https://t.me/example_channel";

         try
         {
            // UseShellExecute lets the shell open the URL in the default handler. Any failure is
            // shown in a message box rather than thrown.
            Process.Start(new ProcessStartInfo
            {
               FileName = telegramChannelUrl,
               UseShellExecute = true
            });
         }
         catch (Exception ex)
         {
            System.Windows.MessageBox.Show("Не удалось открыть ссылку: " + ex.Message);
         }
      }

      private void openHelpPage_MouseUp(object sender, RoutedEventArgs e)
      {
         // The link comes from the language resources, so it follows the current language.
         string url = Application.Current.Resources["MainWindow.HelpMenu.OpenHelpPageLink"].ToString();

         try
         {
            Process.Start(new ProcessStartInfo
            {
               FileName = url,
               UseShellExecute = true
            });
         }
         catch (Exception ex)
         {
            System.Windows.MessageBox.Show("Не удалось открыть ссылку: " + ex.Message);
         }
      }

      /// <summary>
      /// A left double-click acts like Return and a right one like Left, both through the hot-key
      /// manager.
      /// </summary>
      private void channelList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         if (e.LeftButton == MouseButtonState.Pressed)
         {
            KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Return);
            _CenterManagerHotKey.Command(keyEvent);
         }
         else if (e.RightButton == MouseButtonState.Pressed)
         {
            KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Left);
            _CenterManagerHotKey.Command(keyEvent);
         }

         e.Handled = true;
      }

      private void HeadPanel_MouseEnter(object sender, MouseEventArgs e)
      {
         // Fades the TG label's foreground colour over 0.5 s. The property path assumes that
         // Foreground is a SolidColorBrush.
         ColorAnimation animation = new ColorAnimation
         {
            From = (Color)ColorConverter.ConvertFromString("#999"),
            To = (Color)ColorConverter.ConvertFromString("#ff6600"),
            Duration = TimeSpan.FromSeconds(0.5)
         };

         // Создание и запуск анимации
         Storyboard storyboard = new Storyboard();
         storyboard.Children.Add(animation);
         Storyboard.SetTarget(animation, TG);
         Storyboard.SetTargetProperty(animation, new PropertyPath("(Label.Foreground).(SolidColorBrush.Color)"));

         storyboard.Begin();
      }

      private async void HeadPanel_MouseLeave(object sender, MouseEventArgs e)
      {
         ColorAnimation animation = new ColorAnimation
         {
            To = (Color)ColorConverter.ConvertFromString("#999"),
            From = (Color)ColorConverter.ConvertFromString("#ff6600"),
            Duration = TimeSpan.FromSeconds(0.5)
         };

         // Создание и запуск анимации
         Storyboard storyboard = new Storyboard();
         storyboard.Children.Add(animation);
         Storyboard.SetTarget(animation, TG);
         Storyboard.SetTargetProperty(animation, new PropertyPath("(Label.Foreground).(SolidColorBrush.Color)"));

         storyboard.Begin();

         // Besides the colour fade, leaving the header schedules a collapse of the video margin
         // after the default 2 s, but only if the margin is expanded.
         if (videoView.Margin.Top != 0)
         {
            await ToggleMargin(false);
         }


      }

      private void Hlp_MouseEnter(object sender, MouseEventArgs e)
      {
         ColorAnimation animation = new ColorAnimation
         {
            From = (Color)ColorConverter.ConvertFromString("#999"),
            To = (Color)ColorConverter.ConvertFromString("#fff"),
            Duration = TimeSpan.FromSeconds(0.5)
         };

         // Создание и запуск анимации
         Storyboard storyboard = new Storyboard();
         storyboard.Children.Add(animation);
         Storyboard.SetTarget(animation, Hlp);
         Storyboard.SetTargetProperty(animation, new PropertyPath("(Label.Foreground).(SolidColorBrush.Color)"));

         storyboard.Begin();
      }

      private void Hlp_MouseLeave(object sender, MouseEventArgs e)
      {
         ColorAnimation animation = new ColorAnimation
         {
            To = (Color)ColorConverter.ConvertFromString("#999"),
            From = (Color)ColorConverter.ConvertFromString("#fff"),
            Duration = TimeSpan.FromSeconds(0.5)
         };

         // Создание и запуск анимации
         Storyboard storyboard = new Storyboard();
         storyboard.Children.Add(animation);
         Storyboard.SetTarget(animation, Hlp);
         Storyboard.SetTargetProperty(animation, new PropertyPath("(Label.Foreground).(SolidColorBrush.Color)"));

         storyboard.Begin();
      }

      /// <summary>
      /// Sends Left to the hot-key manager, the same key that opens the left menu from the
      /// keyboard.
      /// </summary>
      private void MouseClickOpenLeftMenu(object sender, RoutedEventArgs e)
      {
         KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Left);
         _CenterManagerHotKey.Command(keyEvent);
      }

      private void MouseDblClickGroupList(object sender, MouseButtonEventArgs e)
      {
         // Set before sending Right, so the MouseUp of the second click is skipped in
         // MouseUpGroupList.
         is_dbl_click_group = true;

         KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Right);
         _CenterManagerHotKey.Command(keyEvent);
         e.Handled = true;
      }

      private void MouseUpGroupList(object sender, MouseButtonEventArgs e)
      {
         // For a double-click, the first MouseUp (ClickCount 1) has already sent Return. Then
         // MouseDoubleClick sends Right and sets the flag. The second MouseUp clears the flag and
         // returns.
         if (is_dbl_click_group)
         {
            is_dbl_click_group = false;
            return;
         }

         if (e.ClickCount == 1 && e.ChangedButton == MouseButton.Left)
         {
            KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Return);
            _CenterManagerHotKey.Command(keyEvent);
         }
      }

      private void ClickVideo(object sender, MouseButtonEventArgs e)
      {
         // Clicking the video while the left menu is open sends Escape. The click is swallowed in
         // every case.
         if (_CenterManagerHotKey.is_opened_left_menu)
         {
            KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Escape);
            _CenterManagerHotKey.Command(keyEvent);
         }
         e.Handled = true;
      }

      private void BlockMouseClick_MouseUp(object sender, MouseButtonEventArgs e)
      {
         // Marks mouse-up events on BlockMouseClick as handled, so they go no further.
         e.Handled = true;
      }

      private void Hlp_MouseUp(object sender, MouseButtonEventArgs e)
      {
         MyContextMenu.IsOpen = true;
      }

      private void player_management_Click(object sender, RoutedEventArgs e)
      {
         // The demo clip path is built from the current working directory. If the file is missing,
         // the message is only written to the console.
         string demoFile = System.IO.Path.Combine(Environment.CurrentDirectory, "Help", "player_management.mp4");

         if (File.Exists(demoFile))
         {
            using Media media = new Media(_libVLC, new Uri(demoFile));
            _mediaPlayer.Play(media);
         }
         else
         {
            Console.WriteLine($"Файл не найден: {demoFile}");
         }
      }

      /// <summary>
      /// Toggles by IsPlaying. The icon is not changed here but by the player's Playing and Paused
      /// handlers.
      /// </summary>
      private void PlayPauseBtn_PreviewMouseUp(object sender, MouseButtonEventArgs e)
      {

         if (_mediaPlayer.IsPlaying)
         {
            _mediaPlayer.Pause();
         }
         else
         {
            // Play resumes a paused stream or restarts a stopped one; with no media set it does
            // nothing.
            _mediaPlayer.Play();
         }

      }

      private void InitializeTimer()
      {
         // A five-second countdown that fades DownMenu out on Tick. The mouse-tracking handlers
         // and the show/hide methods start and stop it.
         _hideMenuTimer = new DispatcherTimer
         {
            Interval = TimeSpan.FromSeconds(5)
         };
         _hideMenuTimer.Tick += (s, e) => HideMenuWithAnimation();
      }

      private void SetupMouseTracking()
      {
         // Следим за движением мыши в DownMenu

         DownMenu.MouseMove += (s, e) =>
         {
            Point currentPosition = e.GetPosition(DownMenu);
            // A move counts only if it exceeds 5 px on some axis. For example, from (100,100), a
            // move to (103,104) is ignored, while (107,100) shows the menu and becomes the new
            // reference point.
            if (Math.Abs(currentPosition.X - _lastMousePosition.X) > 5 ||
                      Math.Abs(currentPosition.Y - _lastMousePosition.Y) > 5)
            {
               _lastMousePosition = currentPosition;
               ShowMenuWithAnimation();
            }
         };

         // При уходе курсора начинаем обратный отсчет
         DownMenu.MouseLeave += (s, e) =>
         {
            // When the cursor leaves the menu, it hides 5 s later unless the cursor comes back or
            // moves on it first.
            _hideMenuTimer.Start();
         };

         // При возвращении курсора останавливаем таймер
         DownMenu.MouseEnter += (s, e) =>
         {
            _hideMenuTimer.Stop();
         };
      }

      private void ShowMenuWithAnimation()
      {
         // The countdown restarts on every qualifying move, so the menu hides 5 s after the last
         // real movement, even with the cursor still over it.
         _hideMenuTimer.Stop();

         // The fade-in runs only while the menu is flagged hidden, so repeated moves do not
         // restart it.
         if (!_isMenuVisible)
         {
            var fadeInAnimation = new DoubleAnimation(0.01, 1.0, TimeSpan.FromSeconds(0.2));
            DownMenu.BeginAnimation(UIElement.OpacityProperty, fadeInAnimation);
            _isMenuVisible = true;
         }

         _hideMenuTimer.Start();
      }

      private void HideMenuWithAnimation()
      {
         if (_isMenuVisible)
         {
            var fadeOutAnimation = new DoubleAnimation(1.0, 0.01, TimeSpan.FromSeconds(0.5));
            // _isMenuVisible is cleared only when the 0.5 s fade completes, not when it starts.
            fadeOutAnimation.Completed += (s, e) => _isMenuVisible = false;
            DownMenu.BeginAnimation(UIElement.OpacityProperty, fadeOutAnimation);
         }

         // Stopping here makes each countdown fire its Tick only once.
         _hideMenuTimer.Stop();
      }

      /// <summary>
      /// Called every second by _timer, and hands off to the minute check.
      /// </summary>
      private void TimerElapsed(object sender, ElapsedEventArgs e)
      {
         UpdateTimeIfMinuteChanged();
      }

      /// <summary>
      /// Compares only the minute field. From 10:59 to 11:00 it goes from 59 to 0 and updates the
      /// text as "11:00", while ticks within the same minute change nothing.
      /// </summary>
      private void UpdateTimeIfMinuteChanged()
      {
         var currentTime = DateTime.Now;
         if (currentTime.Minute != _lastMinute)
         {
            _lastMinute = currentTime.Minute;
            viewModel.CurrentTime = currentTime.ToString("HH:mm");
         }
      }

      /// <summary>
      /// Releases the clock timer. The menu timer is a DispatcherTimer and is not disposed here.
      /// </summary>
      public void Dispose()
      {
         _timer?.Dispose();
      }

      private void wnd_Closed(object sender, EventArgs e)
      {
         // Frees the timer, disposes the view model if it is IDisposable, and detaches from the
         // static LanguageManager event. Any exception during this teardown is swallowed.
         try
         {
            Dispose();


            if (DataContext is IDisposable disposableViewModel)
            {
               disposableViewModel.Dispose();
            }
            LanguageManager.LanguageChanged -= OnLanguageChanged;
         }
         catch { }
      }

      private void _KeyUp(object sender, KeyEventArgs e)
      {
         // Key-up events are also marked handled, matching the key-down routing above.
         e.Handled = true;
      }

      private void Button_Click_2(object sender, RoutedEventArgs e)
      {
         this.Close();
      }

      private void player_about_Click(object sender, RoutedEventArgs e)
      {
         // Shows About modally with this window as owner.
         var aboutWindow = new About();
         aboutWindow.Owner = this; // Устанавливаем владельца
         aboutWindow.ShowDialog();  // Показываем модально
      }

      public event PropertyChangedEventHandler? PropertyChanged;

      protected virtual void OnPropertyChanged(string propertyName)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }

      /// <summary>
      /// Starts at -1, which no real minute (0–59) equals, so the first check always writes the
      /// time.
      /// </summary>
      private int _lastMinute = -1;

      /// <summary>
      /// Created in InitializeTimer, which the constructor calls before any mouse handler can use
      /// it.
      /// </summary>
      private DispatcherTimer _hideMenuTimer;
      /// <summary>
      /// The last position that counted as movement, relative to DownMenu. Starts at (0,0).
      /// </summary>
      private Point _lastMousePosition;
      /// <summary>
      /// True from the start of the fade-in until the fade-out completes.
      /// </summary>
      private bool _isMenuVisible = false;

      /// <summary>
      /// Assigned only in the constructor, with a 1000 ms interval and AutoReset enabled.
      /// </summary>
      private readonly Timer _timer;
   }
}

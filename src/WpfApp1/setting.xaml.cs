/*
 * Manages IPTV sources and app settings in one window. Adding an Ottplayer source is a three-step
 * sequence. MenuItem_Click resets the add panel. OttPlayerAddAuth logs in without a device key,
 * keeps the session and lists the account's devices. OttPlayerAddSave logs in again with the
 * chosen or newly created device key, keeps the non-portal playlists and appends a Provider to
 * AppSettings.Providers. Selecting a provider refreshes its playlists from the server through
 * update_playlist, keeping each playlist's stored IsActive flag, and then copies the provider into
 * SelectProvider. _session and is_custom_device are shared across these handlers and decide which
 * controls and which Save condition apply; the remaining handlers write single settings and save
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfApp1.handlers;
using WpfApp1.helpers;
using WpfApp1.models;
using WpfApp1.models.Enums;
using ProviderIPTV;
using System.Windows.Media.Animation;
using LibVLCSharp.Shared;
using Setting;

namespace WpfApp1
{
    /// <summary>
    /// Логика взаимодействия для Setting.xaml
    /// </summary>
    public partial class Setting : Window
    {
        /// <summary>
        /// When true, Save creates a new device named from CustomDeviceNameText instead of using
        /// the selected list entry; MenuItem_Click resets it to false and ToogleCustomDevice flips
        /// it.
        /// </summary>
        public bool is_custom_device = false;
        /// <summary>
        /// Holds the devices of the account that last logged in successfully in OttPlayerAddAuth,
        /// which clears and refills it on each such login.
        /// </summary>
        public ObservableCollection<ProviderIPTV.Ottplayer.DevicesElement> OttplayerDevicesData { get; set; } = new ObservableCollection<ProviderIPTV.Ottplayer.DevicesElement>();
        /// <summary>
        /// Session result of the device-less login in OttPlayerAddAuth; OttPlayerAddSave needs it
        /// to create a custom device, so a successful Auth must come before Save.
        /// </summary>
        private string _session = "";
        public ObservableCollection<Provider> Providers { get; set; } = AppSettings.Providers;
        /// <summary>
        /// A single Provider object that is overwritten field by field on each selection rather
        /// than replaced, so bindings to this property keep the same instance; its
        /// OttplayerPlaylists is cleared and refilled in place.
        /// </summary>
        public Provider SelectProvider { get; set; } = new Provider();
        public string Test
        {
            get; set;
        } = "sdsd";
        /// <summary>
        /// Read once from AppSettings when the window is constructed; IsRecoverPlayStartup_Checked
        /// writes changes back to AppSettings directly.
        /// </summary>
        public bool IsRecoverPlayStartup
        {
            get; set;
        } = AppSettings.IsRecoverPlayStartup;
        /// <summary>
        /// Read once from AppSettings at construction; ClocWidget_Checked writes nothing itself and
        /// only calls AppSettings.Save.
        /// </summary>
        public Widget ClockWidget
        {
            get; set;
        } = AppSettings.ClockWidget;
        public Setting()
        {
            InitializeComponent();
            // Binding to the window itself exposes the public collections and properties above to
            // the XAML.
            DataContext = this;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Открытие ContextMenu
            MyContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Puts the add-Ottplayer panel back in its starting state: empty credentials, no playlists
        /// shown, the device list and Save disabled until a login succeeds, and the device toggle
        /// back in "pick existing" mode with its held animations removed.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            LoginAddOttplayer.Text = "";
            PasswordAddOttplayer.Password = "";

            SelectProvider.OttplayerPlaylists.Clear();

            // Any SelectionChanged these two lines raise can enable Save through
            // OttplayerDeviceList_SelectionChanged, so Save is disabled again further down, after
            // them; the list ends with no device selected.
            OttplayerDeviceList.SelectedIndex = 1;
            OttplayerDeviceList.SelectedItem = null;

            AddOttplayer.Visibility = Visibility.Visible;

            OttplayerDeviceList.IsEnabled = false;
            AuthButtonAddOttplayer.IsEnabled = false;
            LoginAddOttplayer.IsEnabled = true;
            PasswordAddOttplayer.IsEnabled = true;
            ErrorAddOttplayer.Visibility = Visibility.Hidden;
            AuthButtonAddOttplayer.IsEnabled = false;
            SaveButtonAddOttplayer.IsEnabled = false;
            CustomDeviceButton.IsEnabled = false;
            

            is_custom_device = false;
            CustomDeviceName.Visibility = Visibility.Hidden;
            // Passing null removes the opacity animation left held at its end value by
            // ToogleCustomDevice; without this the element would keep its animated opacity
            // regardless of the Visibility set here.
            CustomDeviceName.BeginAnimation(OpacityProperty, null);
            SelectDeviceList.Visibility = Visibility.Visible;
            SelectDeviceList.BeginAnimation(OpacityProperty, null);
            CustomDeviceNameText.Text = "";
            

            // Restores the toggle icon to 45 degrees, the angle ToogleCustomDevice uses for list
            // mode; the running animation is cleared first because a held animation would override
            // a directly set Angle.
            var transform = ImageCustomDeviceButton.RenderTransform as RotateTransform;
            if (transform != null)
            {
                transform.BeginAnimation(RotateTransform.AngleProperty, null);
                transform.Angle = 45;
            }
        }
        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Закрытие приложения
            Application.Current.Shutdown();
        }

        private void OttPlayerAddBack(object sender, RoutedEventArgs e)
        {
            AddOttplayer.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// On success, locks the credentials and fills the device list. On failure it only shows
        /// the error and leaves the fields editable for another try.
        /// </summary>
        private async void OttPlayerAddAuth(object sender, RoutedEventArgs e)
        {
            ProviderIPTV.Ottplayer ottplayer = new ProviderIPTV.Ottplayer();
            Ottplayer.ResponseLogin response_login = await ottplayer.Login(LoginAddOttplayer.Text, PasswordAddOttplayer.Password, "");

            if (response_login != null && response_login.Error == null)
            {
                _session = response_login.Result;
                ErrorAddOttplayer.Visibility = Visibility.Hidden;
                LoginAddOttplayer.IsEnabled = false;
                PasswordAddOttplayer.IsEnabled = false;
                AuthButtonAddOttplayer.IsEnabled = false;
                Ottplayer.Devices devices_response = await ottplayer.GetDevices(_session);
                OttplayerDevicesData.Clear();
                foreach (Ottplayer.DevicesElement item in devices_response.Result)
                {
                    OttplayerDevicesData.Add(item);
                }
                OttplayerDeviceList.IsEnabled = true;
                CustomDeviceButton.IsEnabled = true;
                // Clears any selection, so the user has to pick a device (or switch to a custom
                // name) before Save applies.
                OttplayerDeviceList.SelectedIndex = -1;
            }
            else
            {
                ErrorAddOttplayer.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Resolves the device key, either by creating a device under _session or from the selected
        /// entry, then uses that key for a device login whose token fetches the playlists stored
        /// with the new provider.
        /// </summary>
        private async void OttPlayerAddSave(object sender, RoutedEventArgs e)
        {
            ProviderIPTV.Ottplayer ottplayer = new ProviderIPTV.Ottplayer();
            Ottplayer.DevicesElement selectDevice;
            if (is_custom_device)
            {
                Ottplayer.NewDevice new_device = await ottplayer.AddDevices(_session, CustomDeviceNameText.Text);
                // A device the server did not create has no key to sign in with.
                if (new_device?.Result == null)
                {
                    ErrorAddOttplayer.Visibility = Visibility.Visible;
                    return;
                }
                selectDevice = new Ottplayer.DevicesElement();
                selectDevice.Name = CustomDeviceNameText.Text;
                selectDevice.Key = new_device.Result;
            }
            else
            {
                
                // In list mode, Save is enabled only by a SelectionChanged on OttplayerDeviceList.
                selectDevice = (Ottplayer.DevicesElement)OttplayerDeviceList.SelectedItem;
            }
            ObservableCollection<Playlist> playlists = new ObservableCollection<Playlist>();

            // Unlike the login in OttPlayerAddAuth, this one passes the device key; its Result is
            // the token used for the playlist request.
            Ottplayer.ResponseLogin response_login = await ottplayer.Login(LoginAddOttplayer.Text, PasswordAddOttplayer.Password, selectDevice.Key);
            // A refused or failed login shows the error and saves nothing.
            if (response_login == null || response_login.Error != null)
            {
                ErrorAddOttplayer.Visibility = Visibility.Visible;
                return;
            }
            Ottplayer.ResponsePlaylists playlist_response = await ottplayer.GetPlaylists(response_login.Result);
            foreach (Ottplayer.PlaylistElement response in playlist_response.Result)
            {
                PlaylistType type;
                // A source starting with "portal" is classed OttplayerPortal and skipped below;
                // every other source becomes OttplayerTv and is kept.
                if (response.Source.StartsWith("portal"))
                {
                    type = PlaylistType.OttplayerPortal;
                }
                else
                {
                    type = PlaylistType.OttplayerTv;
                }
                if (type != PlaylistType.OttplayerPortal)
                {
                    // IdDecrypt keeps the server's playlist Id, which update_playlist later
                    // matches to carry IsActive across refreshes.
                    playlists.Add(new Playlist()
                    {
                        Name = response.Name,
                        Source = response.Source,
                        Title = response.Title,
                        HaveArchive = response.HaveArchive,
                        Type = type,
                        IdDecrypt = response.Id
                    });
                }
            }

            // The fresh Guid Id is what update_playlist and DeleteSourceMenuClick use to find this
            // entry. DeviceTokenDecrypt is not set here; update_playlist logs in for a token only
            // when that value equals the empty string.
            AppSettings.Providers.Add(new Provider()
            {
                Id = Guid.NewGuid().ToString(),
                DeviceIdDecrypt = selectDevice.Key,
                Name = selectDevice.Name,
                LoginDecrypt = LoginAddOttplayer.Text,
                PasswordDecrypt = PasswordAddOttplayer.Password,
                Type = SourceType.Ottplayer,
                OttplayerPlaylists = playlists
            });
            AppSettings.Save();
            AddOttplayer.Visibility = Visibility.Hidden;
            // Selecting the last list entry raises ProviderList_SelectionChanged, which refreshes
            // that provider's playlists and shows them.
            ProviderList.SelectedIndex = ProviderList.Items.Count - 1;
        }

        /// <summary>
        /// The server refresh is awaited before copying. update_playlist writes its result to the
        /// AppSettings entry with the same Id, so the copied playlists are the refreshed ones when
        /// that entry is the same object as the list's selected item.
        /// </summary>
        private async void ProviderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Provider _SelectProvider = (Provider)ProviderList.SelectedItem;

            if(_SelectProvider != null)
            {
                await update_playlist(_SelectProvider);
                SelectProvider.Name = _SelectProvider.Name;
                SelectProvider.LoginDecrypt = _SelectProvider.Login;
                SelectProvider.PasswordDecrypt = _SelectProvider.Password;
                SelectProvider.DeviceIdDecrypt = _SelectProvider.DeviceId;
                SelectProvider.Type = _SelectProvider.Type;
                // Clearing and refilling keeps SelectProvider's collection object, so whatever is
                // bound to it sees each change through collection notifications.
                SelectProvider.OttplayerPlaylists.Clear();
                foreach (Playlist item in _SelectProvider.OttplayerPlaylists)
                {
                    SelectProvider.OttplayerPlaylists.Add(item);
                }
            }
            else
            {
                // With nothing selected, only the playlists are emptied; the other SelectProvider
                // fields keep the previous provider's values.
                SelectProvider.OttplayerPlaylists.Clear();
            }

        }

        /// <summary>
        /// Both overloads run the same check, one for text-change events and one for key events.
        /// </summary>
        private void AddOttplayer_TextChanged(object sender, TextChangedEventArgs e)
        {
            verificationLP();
        }

        private void AddOttplayer_TextChanged(object sender, System.Windows.Input.KeyEventArgs e)
        {
            verificationLP();
        }

        /// <summary>
        /// Auth is enabled only while both login and password are non-empty; any edit also hides an
        /// earlier error message.
        /// </summary>
        private void verificationLP()
        {
            ErrorAddOttplayer.Visibility = Visibility.Hidden;
            if (LoginAddOttplayer.Text != "" && PasswordAddOttplayer.Password != "")
            {
                AuthButtonAddOttplayer.IsEnabled = true;
            }
            else
            {
                AuthButtonAddOttplayer.IsEnabled = false;
            }
        }

        /// <summary>
        /// In custom mode, Save is driven by the device name text instead, so selection changes are
        /// ignored here.
        /// </summary>
        private void OttplayerDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!is_custom_device)
            {
                SaveButtonAddOttplayer.IsEnabled = true;
            }
        }
        /// <summary>
        /// PlacementTarget is set to the button so DeleteSourceMenuClick can get back from the menu
        /// to the button and its Provider DataContext.
        /// </summary>
        private void SourceContextClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                if (button.ContextMenu != null)
                {
                    button.ContextMenu.PlacementTarget = button;
                    button.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    button.ContextMenu.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// The provider is reached through menu item, parent ContextMenu, PlacementTarget button
        /// and its DataContext. It is then removed from AppSettings.Providers by matching Id, not
        /// by reference.
        /// </summary>
        private void DeleteSourceMenuClick(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                var contextMenu = menuItem.Parent as ContextMenu;
                if (contextMenu != null)
                {
                    var button = contextMenu.PlacementTarget as Button;
                    if (button != null)
                    {
                        MessageBoxResult messageBoxResult = MessageBox.Show("Удалить источник?", "Удаление", System.Windows.MessageBoxButton.YesNo);
                        if (messageBoxResult == MessageBoxResult.Yes)
                        {
                            Provider provider = (Provider)button.DataContext;
                            foreach (var j in AppSettings.Providers)
                            {
                                if (provider.Id == j.Id)
                                {
                                    AppSettings.Providers.Remove(j);
                                    AppSettings.Save();
                                    // Removing an item invalidates the foreach enumerator, so the
                                    // loop must stop right after the removal.
                                    break;
                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// The language code is the clicked item's DataContext as a string; it is applied at once
        /// through LanguageManager and then persisted.
        /// </summary>
        private void ChangeLanguageMenuClick(object sender, RoutedEventArgs e)
        {
            var menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                if (menuItem.Parent is ContextMenu contextMenu)
                {
                    var code = ((FrameworkElement)sender).DataContext.ToString();
                    LanguageManager.SwitchLanguage(code);
                    AppSettings.SelectLanguage = code;
                    AppSettings.Save();
                }
            }
        }

        /// <summary>
        /// Cross-fades between the device list and the custom-name panel over 0.2 s and rotates the
        /// icon between 45 and 0 degrees. A new RotateTransform is attached on every toggle, so
        /// each rotation starts from its From value rather than the current angle.
        /// </summary>
        private void ToogleCustomDevice(object sender, RoutedEventArgs e)
        {
            is_custom_device = !is_custom_device;
            var transform = new RotateTransform();
            ImageCustomDeviceButton.RenderTransform = transform;
            DoubleAnimation customDeviceImageAnimation;
            DoubleAnimation selectDeviceListAnimation;
            DoubleAnimation customDeviceNameAnimation;
            if (is_custom_device)
            {
                // In custom mode, Save depends only on whether a device name has been typed.
                if (CustomDeviceNameText.Text != "")
                {
                    SaveButtonAddOttplayer.IsEnabled = true;
                }
                else
                {
                    SaveButtonAddOttplayer.IsEnabled = false;
                }

                customDeviceImageAnimation = new DoubleAnimation
                {
                    From = 45,
                    To = 0,
                    Duration = TimeSpan.FromSeconds(0.2),
                };
                // HoldEnd keeps the list at opacity 0 after the fade; Completed then sets it
                // Hidden so the invisible list no longer takes clicks.
                selectDeviceListAnimation = new DoubleAnimation
                {
                    From = 1,
                    To = 0,
                    Duration = TimeSpan.FromSeconds(0.2),
                    FillBehavior = FillBehavior.HoldEnd
                };
                selectDeviceListAnimation.Completed += (s, _) =>
                {
                    SelectDeviceList.Visibility = Visibility.Hidden;
                };
                customDeviceNameAnimation = new DoubleAnimation
                {
                    From = 0,
                    To = 1,
                    Duration = TimeSpan.FromSeconds(0.2),
                    FillBehavior = FillBehavior.HoldEnd
                };
                // The incoming panel becomes visible before its fade-in starts, while the outgoing
                // one is hidden only when its own fade completes.
                CustomDeviceName.Visibility = Visibility.Visible;
            }
            else
            {
                // Back in list mode, Save depends on whether a device is still selected from
                // before the toggle.
                if (OttplayerDeviceList.SelectedIndex != -1)
                {
                    SaveButtonAddOttplayer.IsEnabled = true;
                }
                else
                {
                    SaveButtonAddOttplayer.IsEnabled = false;
                }

                customDeviceImageAnimation = new DoubleAnimation
                {
                    From = 0,
                    To = 45,
                    Duration = TimeSpan.FromSeconds(0.2),
                };
                selectDeviceListAnimation = new DoubleAnimation
                {
                    From = 0,
                    To = 1,
                    Duration = TimeSpan.FromSeconds(0.2),
                    FillBehavior = FillBehavior.HoldEnd
                };
                customDeviceNameAnimation = new DoubleAnimation
                {
                    From = 1,
                    To = 0,
                    Duration = TimeSpan.FromSeconds(0.2),
                    FillBehavior = FillBehavior.HoldEnd
                };
                customDeviceNameAnimation.Completed += (s, _) =>
                {
                    CustomDeviceName.Visibility = Visibility.Hidden;
                };
                SelectDeviceList.Visibility = Visibility.Visible;
            }
            // All three animations start together. The held opacity values stay until
            // MenuItem_Click removes them by passing null.
            transform.BeginAnimation(RotateTransform.AngleProperty, customDeviceImageAnimation);
            SelectDeviceList.BeginAnimation(OpacityProperty, selectDeviceListAnimation);
            CustomDeviceName.BeginAnimation(OpacityProperty, customDeviceNameAnimation);
        }

        /// <summary>
        /// Enables Save for any non-empty name, in whichever mode is active.
        /// </summary>
        private void DeviceName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (CustomDeviceNameText.Text != "")
            {
                SaveButtonAddOttplayer.IsEnabled = true;
            }
            else
            {
                SaveButtonAddOttplayer.IsEnabled = false;
            }
        }

        /// <summary>
        /// Copies the checkbox state into AppSettings and saves immediately.
        /// </summary>
        private void IsRecoverPlayStartup_Checked(object sender, RoutedEventArgs e)
        {
            AppSettings.IsRecoverPlayStartup = IsRecoverPlayStartupChecker.IsChecked.Value;
            AppSettings.Save();
        }

        /// <summary>
        /// Persists whatever state AppSettings currently holds, including ClockWidget.
        /// </summary>
        private void ClocWidget_Checked(object sender, RoutedEventArgs e)
        {
            AppSettings.Save();
        }


        /// <summary>
        /// The position comes from the Tag of the chosen ComboBoxItem; items whose Tag is not a
        /// WidgetPosition are ignored.
        /// </summary>
        private void Position_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is ComboBoxItem selectedItem)
                {
                    if (selectedItem.Tag is WidgetPosition position)
                    {
                        AppSettings.ClockWidget.Position = position;
                        AppSettings.Save();
                    }
                }
            }
        }

        /// <summary>
        /// SelectionChanged does not fire when the already selected entry is clicked again, so this
        /// handler repeats the same refresh and copy for that case.
        /// </summary>
        private async void ProviderList_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Provider _SelectProvider = (Provider)ProviderList.SelectedItem;
            if (_SelectProvider != null)
            {
                await update_playlist(_SelectProvider);
                SelectProvider.Name = _SelectProvider.Name;
                SelectProvider.LoginDecrypt = _SelectProvider.Login;
                SelectProvider.PasswordDecrypt = _SelectProvider.Password;
                SelectProvider.DeviceIdDecrypt = _SelectProvider.DeviceId;
                SelectProvider.Type = _SelectProvider.Type;
                SelectProvider.OttplayerPlaylists.Clear();
                foreach (Playlist item in _SelectProvider.OttplayerPlaylists)
                {
                    SelectProvider.OttplayerPlaylists.Add(item);
                }
            }
            else
            {
                SelectProvider.OttplayerPlaylists.Clear();
            }
        }

        /// <summary>
        /// Finds the stored provider by Id, gets a device token, rebuilds the playlist list from
        /// the server and saves. For example, stored {A active, B inactive} and server {A, C,
        /// portal P} give {A active, C inactive}: B is dropped, P is skipped, and C is new so it
        /// starts inactive.
        /// </summary>
        private async Task update_playlist(Provider provider)
        {
            if ((provider != null) && (provider.Type == SourceType.Ottplayer))
            {
                // If no stored Id matches, this blank Provider is used instead, so the refreshed
                // playlists go to an object that is not in AppSettings.Providers.
                Provider provider_setting = new Provider();
                foreach (Provider item in AppSettings.Providers)
                {
                    if (item.Id == provider.Id)
                    {
                        provider_setting = item;
                    }
                }
                ProviderIPTV.Ottplayer ottplayer = new ProviderIPTV.Ottplayer();
                string token = "";
                // The token is cached on the stored provider, so a login happens only when no
                // token has been stored yet.
                if (provider_setting.DeviceTokenDecrypt == "")
                {
                    var response_login = await ottplayer.Login(
                    provider_setting.LoginDecrypt,
                    provider_setting.PasswordDecrypt,
                    provider_setting.DeviceIdDecrypt
                    );
                    // A refused or failed login keeps the stored playlists and caches no token.
                    if (response_login == null || response_login.Error != null)
                    {
                        return;
                    }
                    token = response_login.Result;
                    provider_setting.DeviceTokenDecrypt = token;
                }
                else
                {
                    token = provider_setting.DeviceTokenDecrypt;
                }
                var playlists_response = await ottplayer.GetPlaylists(token);
                ObservableCollection<Playlist> playlists = new ObservableCollection<Playlist>();
                
                foreach (ProviderIPTV.Ottplayer.PlaylistElement item in playlists_response.Result)
                {
                    PlaylistType type;
                    if (item.Source.StartsWith("portal"))
                    {
                        type = PlaylistType.OttplayerPortal;
                    }
                    else
                    {
                        type = PlaylistType.OttplayerTv;
                    }
                    // Since only these two types are assigned above, the condition reduces to type
                    // == PlaylistType.OttplayerTv.
                    if ((type != PlaylistType.OttplayerPortal) && (type == PlaylistType.OttplayerTv))
                    {
                        bool status_find = false;
                        foreach (var playlist_setting in provider_setting.OttplayerPlaylists)
                        {
                            if (playlist_setting.IdDecrypt == item.Id)
                            {
                                status_find = true;
                                playlists.Add( new Playlist()
                                {
                                    IdDecrypt = item.Id,
                                    IsActive = playlist_setting.IsActive,
                                    Source = item.Source, 
                                    Title = item.Title,
                                    Type = type ,
                                    HaveArchive = item.HaveArchive,
                                    Name = item.Name
                                });
                                break;
                            }
                        }
                        if(status_find == false)
                        {
                            playlists.Add(new Playlist()
                            {
                                IdDecrypt = item.Id,
                                IsActive = false,
                                Source = item.Source,
                                Title = item.Title,
                                Type = type,
                                HaveArchive = item.HaveArchive,
                                Name = item.Name
                            });
                        }
                    }
                }

                // Replaces the stored collection with a new object; the selection handlers
                // afterwards copy its items into SelectProvider's own collection.
                provider_setting.OttplayerPlaylists = playlists;
                AppSettings.Save();
            }
        }

        /// <summary>
        /// Selects the combo item whose Tag equals the saved clock position. That raises
        /// Position_SelectionChanged, which writes the same value back and saves.
        /// </summary>
        private void wnd_Loaded(object sender, RoutedEventArgs e)
        {
            

            foreach (var item in PossitionClockWidget.Items)
            {

                if (item is ComboBoxItem menuItem)
                {
                    if (menuItem.Tag is WidgetPosition menuPosition)
                    {
                        if (menuPosition == AppSettings.ClockWidget.Position)
                        {
                            PossitionClockWidget.SelectedItem = menuItem;
                            break;
                        }
                    }
                }
            }
        }
    }

}

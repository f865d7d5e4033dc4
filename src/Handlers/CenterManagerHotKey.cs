#pragma warning disable CS4014
#pragma warning disable CS0168

using ProviderIPTV;
using Setting;
using LibVLCSharp.Shared;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.Concurrent;
using Timer = System.Threading.Timer;
using WpfApp1.models.Enums;
using static ProviderIPTV.Ottplayer;
using System.Collections.ObjectModel;
using WpfApp1.models;
using System.Windows.Documents;

using MediaPlayer = LibVLCSharp.Shared.MediaPlayer;
using System.IO.IsolatedStorage;

namespace Handlers
{
    public class CenterManagerHotKey
    {
        public class KeyEventInfo
        {
            public Key Key { get; set; }
        }
        MediaPlayer mediaPlayer;
        LibVLC libVLC;
        /// <summary>
        /// Duration in seconds for the HideList, ActiveList and PreviewList animations; the other
        /// show/hide helpers use a fixed 0.2 instead.
        /// </summary>
        double speed_animation = 0.2;
        private Grid leftMenu;
        private Grid blockMouseClick;
        private Grid closeMenuAria;
        private ListView channelList;
        private ListView groupList;
        private ListView playlistList;
        private Window wnd;
        /// <summary>
        /// EPG data of the playlist loaded last. LoadGroups replaces it only when its playlist is
        /// still selected, and LoadEpg reads it to find each channel's current programme.
        /// </summary>
        Ottplayer.Epg OttplayerEPG = new Ottplayer.Epg();
        /// <summary>
        /// LoadChannel cancels this source and replaces it on every reload, so the token handed to
        /// an earlier LoadEpg pass reports cancellation.
        /// </summary>
        CancellationTokenSource cts_epg = new CancellationTokenSource();
        /// <summary>
        /// Attached property recording each ListView's role, Hide by default. ActiveList,
        /// PreviewList and HideList compare against it, so a call for the role a list already has
        /// does nothing and starts no animation.
        /// </summary>
        public static readonly DependencyProperty ListviewPositionProperty = DependencyProperty.RegisterAttached( "ListviewPosition", typeof(ListviewPosition), typeof(CenterManagerHotKey), new PropertyMetadata(ListviewPosition.Hide));
        private enum ListviewPosition { Hide, Active, Preview }
        private static void SetListviewPositionProperty(DependencyObject obj, ListviewPosition value) => obj.SetValue(ListviewPositionProperty, value);
        private static ListviewPosition GetListviewPositionProperty(DependencyObject obj) => (ListviewPosition)obj.GetValue(ListviewPositionProperty);

        /// <summary>
        /// Stores the controls and the shared collections that later calls modify. It then sets all
        /// three lists to Hide, so the next ActiveList or PreviewList call on each of them runs its
        /// animation.
        /// </summary>
        public void Init(Window _wnd, MediaPlayer _mediaPlayer, LibVLC _libVLC, Grid _LeftMenu, ListView _channelList, ListView _groupList, ListView _playlistList, ObservableCollection<Channel> _ChannelListData, ObservableCollection<Group> _GroupListData, Grid BlockMouseClick, Grid CloseMenuAria)
        {
            wnd = _wnd;
            mediaPlayer = _mediaPlayer;
            leftMenu = _LeftMenu;
            channelList = _channelList;
            ChannelListData = _ChannelListData;
            libVLC = _libVLC;
            groupList = _groupList;
            GroupListData = _GroupListData;
            playlistList = _playlistList;
            blockMouseClick = BlockMouseClick;
            closeMenuAria = CloseMenuAria;
            SetListviewPositionProperty(playlistList, ListviewPosition.Hide);
            SetListviewPositionProperty(groupList, ListviewPosition.Hide);
            SetListviewPositionProperty(channelList, ListviewPosition.Hide);
        }
        /// <summary>
        /// Command uses the four menu flags to choose a handler. Inside the left menu,
        /// LeftMenuActionKey checks the three list flags in the order playlist, group, channel to
        /// decide which list gets arrow keys; if none is set, only Escape and BrowserBack have an
        /// effect.
        /// </summary>
        public bool is_opened_left_menu = false;
        bool is_opened_up_menu = false;
        bool is_opened_right_menu = false;
        bool is_opened_down_menu = false;
        private bool is_opened_group_list = false;
        private bool is_opened_playlist_list = false;
        private bool is_opened_channel_list = false;

        /// <summary>
        /// Group and channel indexes kept by MemorySelectPlay and read by RestoreSelectPlay and
        /// ActiveChannelListItem; both start at 0.
        /// </summary>
        Dictionary<string, int> play_select = new Dictionary<string, int>() { { "channel", 0 }, { "group", 0 } };

        /// <summary>
        /// PlayChannel sets this to the index it last played.
        /// </summary>
        int prev_channel_sel_index = -1;

        private ObservableCollection<Channel> ChannelListData { get; set; }
        private ObservableCollection<Group> GroupListData { get; set; }
        /// <summary>
        /// This field and the next throttle LoadGroups. The same playlist index is reloaded only
        /// after the stored tick deadline has passed, and the starting values -1 and 0 make the
        /// first call always load.
        /// </summary>
        int lastSelectPlaylist = -1;
        long SelectPlaylistTicks = 0;
        /// <summary>
        /// Entry point for each key press. With no menu open, Left opens the left menu and Down
        /// sets the down flag. Once the left menu is open, every key goes to LeftMenuActionKey.
        /// That handler is async void and is not awaited, so this task can finish before the
        /// handler's awaited loads do.
        /// </summary>
        public async Task Command(KeyEventArgs e)
        {
            // CorrectFocus has an empty body, so this call has no effect.
            CorrectFocus();
            // The down menu shows nothing yet, so any other key closes it and is then handled as
            // if no menu were open.
            if (e.Key != Key.Down)
            {
                is_opened_down_menu = false;
            }
            if (!IsMenuOpened())
            {
                if (e.Key == Key.Left)
                {
                    await OpenLeftMenu();
                    // Runs only after OpenLeftMenu has finished, including any group load it
                    // awaits; CloseAllMenu hides this area again.
                    closeMenuAria.Visibility = Visibility.Visible;
                }
                else if (e.Key == Key.Up || e.Key == Key.Right)
                {
                   
                }
                else if (e.Key == Key.Down)
                {
                    await OpenDownMenu();
                }
            }
            else
            {
                // With only the down menu flag set, nothing is done here.
                if (is_opened_left_menu)
                {
                    LeftMenuActionKey(e);
                }
            }
        }
        private bool IsMenuOpened()
        {
            return is_opened_left_menu || is_opened_up_menu || is_opened_right_menu || is_opened_down_menu;
        }
        /// <summary>
        /// Handles keys inside the left menu according to which list is active. Each branch moves
        /// the Active/Preview/Hide roles between the lists. It also sets blockMouseClick's width to
        /// the width of the lists then shown, and Escape or BrowserBack sets that width to 0.
        /// </summary>
        private async void LeftMenuActionKey(KeyEventArgs e)
        {
           
            if (e.Key == Key.Escape || e.Key == Key.BrowserBack)
            {
                CloseAllMenu();
                blockMouseClick.Width = 0;
                return;
            }
            
            if (is_opened_playlist_list)
            {
                //Right to group list
                if (e.Key == Key.Right && playlistList.SelectedIndex != -1)
                {
                    if (GroupListData.Count == 0)
                    {
                        ClearChannel();
                        await LoadGroups();
                    }
                    is_opened_group_list = true;
                    ActiveList(groupList);
                    HideList(playlistList, 0);
                    is_opened_playlist_list = false;
                    LoadChannel();
                    PreviewList(channelList, groupList);
                    is_opened_channel_list = false;
                    blockMouseClick.Width = groupList.ActualWidth + channelList.ActualWidth;
                }
                // Enter to reload groups of the selected playlist
                else if (e.Key == Key.Return)
                {
                    // LoadGroups skips a reload of the same playlist within 60 seconds, but
                    // ClearChannel empties the channel list either way.
                    ClearChannel();
                    await LoadGroups();
                }
                // Up to select up item
                else if (e.Key == Key.Up)
                {
                    // Moving to another index always reloads. For example, going from index 2 to 1
                    // makes lastSelectPlaylist (2) differ from 1, so the groups of playlist 1 are
                    // fetched.
                    PrevSelect(playlistList);
                    ClearChannel();
                    await LoadGroups();
                }
                // Down to select down item
                else if (e.Key == Key.Down)
                {
                    NextSelect(playlistList);
                    ClearChannel();
                    await LoadGroups();
                }
            }
            else if (is_opened_group_list)
            {
                // Down to select down group
                if (e.Key == Key.Down || e.Key == Key.Up)
                {
                    if (e.Key == Key.Up)
                    {
                        PrevSelect(groupList);
                    }
                    else if (e.Key == Key.Down)
                    {
                        NextSelect(groupList);
                    }
                    // Each step through the groups refreshes the channel preview, and LoadChannel
                    // cancels the previous EPG pass first.
                    PreviewList(channelList, groupList);
                    LoadChannel();
                }
                // Right to channel list
                else if (e.Key == Key.Right)
                {
                    // Going right hides the group list completely instead of leaving it as a
                    // preview. The mask width is then the channel list's Width rather than its
                    // ActualWidth.
                    is_opened_group_list = false;
                    ActiveList(channelList);
                    HideList(groupList, 0);
                    is_opened_channel_list = true;
                    blockMouseClick.Width = channelList.Width;
                }
                else if (e.Key == Key.Left)
                {
                    // Going left makes the playlist list active, shows the groups as its preview
                    // and hides the channels.
                    is_opened_playlist_list = true;
                    is_opened_group_list = false;
                    ActiveList(playlistList);
                    PreviewList(groupList, playlistList);
                    HideList(channelList, 0);
                    blockMouseClick.Width = playlistList.ActualWidth + groupList.ActualWidth;
                }
                // Enter to show channel list preview
                else if (e.Key == Key.Return)
                {
                    PreviewList(channelList, groupList);
                    LoadChannel();
                    blockMouseClick.Width = channelList.ActualWidth + groupList.ActualWidth;
                }
            }
            else if (is_opened_channel_list)
            {
                // for channel list
                if (e.Key == Key.Left)
                {
                    // Going back from the channels makes the group list active again. The channel
                    // list changes from Active to Preview, so PreviewList animates it to the right
                    // of the group list.
                    is_opened_group_list = true;
                    ActiveList(groupList);
                    PreviewList(channelList, groupList);

                    is_opened_channel_list = false;
                    blockMouseClick.Width = channelList.ActualWidth + groupList.ActualWidth;
                }
                else if (e.Key == Key.Return)
                {
                    // PlayChannel returns at once when SelectedIndex is -1.
                    PlayChannel(channelList.SelectedIndex);
                }
                else if (e.Key == Key.Up)
                {
                    PrevSelect(channelList);
                }
                else if (e.Key == Key.Down)
                {
                    NextSelect(channelList);
                }
            }
        }

        /// <summary>
        /// Chooses the starting list from the saved settings: no saved or listed playlist, or no
        /// saved group and channel, starts at playlists (0), a saved group only starts at groups (1), a full
        /// saved selection reopens the channel list at the saved channel (2).
        /// </summary>
        private async Task OpenLeftMenu()
        {
            // Stays -1 when no branch below matches, for example a saved channel with no saved
            // group; the menu is then faded in but no list is opened.
            int ActionMenu = -1;
            is_opened_left_menu = true;
            // at first run playlist is empty, and a saved playlist that is no longer listed (its
            // provider removed or the playlist turned off) is started over the same way
            if (AppSettings.PlayPlaylist == null || !playlistList.Items.Cast<Playlist>().Any(q => q.Id == AppSettings.PlayPlaylist))
            {
                ActionMenu = 0;
            }
            // first run
            else if(AppSettings.PlayChannel == -1 && AppSettings.PlayGroup == -1)
            {
                ActionMenu = 0;
            }
            // playlist founded, but group not select, open Channel menu next
            else if (AppSettings.PlayChannel == -1 && AppSettings.PlayGroup != -1 && AppSettings.PlayPlaylist != null)
            {
                ActionMenu = 1;
            }
            // all selected and apply
            else if (AppSettings.PlayChannel != -1 && AppSettings.PlayGroup != -1 && AppSettings.PlayPlaylist != null)
            {
                ActionMenu = 2;
            }
            // Makes the menu grid visible and fades its opacity from 0 to 1 over 0.2 s.
            FadeInGrid(leftMenu, 0, 1, 0.2, true);
            // If the playlist list is not already active, ActiveList selects index 0 when nothing
            // is selected. That happens before LoadGroups, so the first playlist's groups are
            // loaded and previewed.
            if (ActionMenu == 0) // at first run, set first playlist
            {
                is_opened_playlist_list = true;
                ActiveList(playlistList);
                ClearChannel();
                await LoadGroups();
                is_opened_group_list = false;
                PreviewList(groupList, playlistList);
                blockMouseClick.Width = playlistList.Width + groupList.Width;
            }
            else if (ActionMenu == 1) // playlist finded, group list open
            {
                // Only the flag is set here: no list is activated or animated in this case.
                is_opened_group_list = true;
            }
            else if (ActionMenu == 2) // playlist finded, group selected, channel list open
            {
                // Cleared only when the saved playlist is selected from scratch below, so the
                // restored channel then shows without the playing mark.
                bool IsPlay = true;
                // First opening with nothing selected. Hit testing is switched off while the saved
                // playlist's groups load, so a mouse click cannot change the selection during the
                // await. Then the saved group is selected and its channels are loaded.
                if (playlistList.SelectedItem == null && playlistList.Items.Count > 0)
                {
                    foreach (Playlist q in playlistList.Items)
                    {
                        if (q.Id == AppSettings.PlayPlaylist)
                        {

                            ActiveList(playlistList);
                            playlistList.IsHitTestVisible = false;
                            playlistList.SelectedItem = q;
                            await LoadGroups();
                            playlistList.IsHitTestVisible = true;
                            HideList(playlistList, 0);
                            groupList.SelectedIndex = AppSettings.PlayGroup;
                            LoadChannel();
                            IsPlay = false;

                            break;
                        }
                    }
                }
                // reopen playlist if select new
                if (playlistList.SelectedItem != null && ((Playlist)playlistList.SelectedItem).Id != AppSettings.PlayPlaylist)
                {
                    foreach (Playlist q in playlistList.Items)
                    {
                     
                        if (q.Id == AppSettings.PlayPlaylist)
                        {
                           
                            ActiveList(playlistList);
                            playlistList.IsHitTestVisible = false;
                            playlistList.SelectedItem = q;
                            await LoadGroups();
                            playlistList.IsHitTestVisible = true;
                            HideList(playlistList, 0);
                            groupList.SelectedIndex = AppSettings.PlayGroup;
                            LoadChannel();
                            break;
                        }
                    }
                }
                // Even with the right playlist, the group may differ, so it is reselected and its
                // channels are reloaded.
                if(groupList.SelectedIndex != AppSettings.PlayGroup)
                {
                    groupList.SelectedIndex = AppSettings.PlayGroup;
                    LoadChannel();
                }

                // The saved index must be within range; for example, PlayChannel 5 needs at least
                // 6 channels. Otherwise no list flag is set, and until the menu closes only Escape
                // or BrowserBack acts.
                if (channelList.Items.Count > AppSettings.PlayChannel)
                {
                    channelList.SelectedIndex = AppSettings.PlayChannel;
                    ((Channel)channelList.SelectedItem).IsPlay = IsPlay;
                    is_opened_channel_list = true;
                    ActiveList(channelList);
                    blockMouseClick.Width = channelList.Width;
                }
            }
        }

        /// <summary>
        /// Only sets the flag; Command then ignores further Down keys, and any other key clears the
        /// flag.
        /// </summary>
        private async Task OpenDownMenu()
        {
            is_opened_down_menu = true;
        }

        /// <summary>
        /// Clears every left-menu flag, starts the hide animation of all three lists, hides the
        /// close area and moves keyboard focus back to the window.
        /// </summary>
        private void CloseAllMenu()
        {
            is_opened_left_menu = false;
            is_opened_channel_list = false;
            is_opened_group_list = false;
            is_opened_playlist_list = false;
            
            HideList(channelList, 0);
            HideList(playlistList, 0);
            HideList(groupList, 0);
            closeMenuAria.Visibility = Visibility.Hidden;
            wnd.Focus();
        }
        /// <summary>
        /// Selects the stored channel index and focuses its row. ContainerFromIndex returns null
        /// for a row whose container has not been generated, and focus is then skipped.
        /// </summary>
        private void ActiveChannelListItem()
        {
            int prev = play_select["channel"];
            channelList.SelectedIndex = prev;
            channelList.ScrollIntoView(channelList.SelectedItem);
            ListViewItem itemAfter = channelList.ItemContainerGenerator.ContainerFromIndex(prev) as ListViewItem;
            if (itemAfter != null)
                itemAfter.Focus();
        }
        /// <summary>
        /// When is_show_before is true, the grid is made visible before its opacity animates, so
        /// the fade can be seen.
        /// </summary>
        void FadeInGrid(Grid o, double from = 0, double to = 1, double fromSecond = 0.2, bool is_show_before = true)
        {
            var anim = new DoubleAnimation()
            {
                From = from,
                To = to,
                Duration = new Duration(TimeSpan.FromSeconds(fromSecond))
            };
            if(is_show_before)
            {
                o.Visibility = Visibility.Visible;
            }

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(anim);
            Storyboard.SetTarget(anim, o);
            Storyboard.SetTargetProperty(anim, new PropertyPath("Opacity"));
            storyboard.Begin();
        }
        /// <summary>
        /// When is_show_before is true, the grid is collapsed once the opacity animation completes.
        /// </summary>
        void FadeOutGrid(Grid o, double from = 0.7, double to = 0, double fromSecond = 0.2, bool is_show_before = true)
        {
            var anim = new DoubleAnimation()
            {
                From = from,
                To = to,
                Duration = new Duration(TimeSpan.FromSeconds(fromSecond))
            };

            Storyboard storyboard = new Storyboard();
            storyboard.Children.Add(anim);
            Storyboard.SetTarget(anim, o);
            Storyboard.SetTargetProperty(anim, new PropertyPath("Opacity"));
            if (is_show_before)
            {
                storyboard.Completed += (s, e) => FadeOutListView_Completed_Hide(o);
            }
            storyboard.Begin();
            storyboard.Children.Clear();
        }

        void FadeOutListView_Completed_Hide(Grid o)
        {
            o.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Plays the channel at ch_index in ChannelListData, so the index must follow the channel
        /// list's order. Every channel in every group loses its playing mark and this one gains it.
        /// The channel index, group index and playlist Id are then saved.
        /// </summary>
        private void PlayChannel(int ch_index)
        {
            if (ch_index == -1)
            {
                return;
            }
            Channel ch = ChannelListData[ch_index];
            
            int gIndex = groupList.SelectedIndex;
            string playlistId = ((Playlist)playlistList.SelectedItem).Id;
            // LoadChannel adds the group's own Channel objects to ChannelListData, so clearing
            // IsPlay through the groups also clears it in the shown list.
            foreach (Group gr in GroupListData)
            {
                foreach (Channel c in gr.Channels)
                {
                    if (c.IsPlay)
                    {
                        c.IsPlay = false;
                    }
                }
            }
            ch.IsPlay = true;
            // The player keeps its own reference to the media, so this one is released here.
            using Media media = new Media(libVLC, new Uri(ch.Url));
            mediaPlayer.Play(media);
            prev_channel_sel_index = ch_index;
            // These saved values are what OpenLeftMenu reads to restore the menu on its next
            // opening.
            AppSettings.PlayChannel = ch_index;
            AppSettings.PlayGroup = gIndex;
            AppSettings.PlayPlaylist = playlistId;
            AppSettings.Save();
        }
        /// <summary>
        /// The role is set to Hide before the animation, so repeated calls return at once. Opacity
        /// fades from its current value to 0, then the list is set Hidden; hit testing is not
        /// changed here.
        /// </summary>
        void HideList(ListView listView, int currentStatus)
        {
            if (GetListviewPositionProperty(listView) != ListviewPosition.Hide)
            {
                SetListviewPositionProperty(listView, ListviewPosition.Hide);
                var animation = new DoubleAnimation()
                {
                    From = listView.Opacity,
                    To = 0f,
                    Duration = new Duration(TimeSpan.FromSeconds(speed_animation))
                };
                var sb = new Storyboard { Children = { animation } };
                Storyboard.SetTarget(animation, listView);
                Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
                sb.Completed += (s, e) =>
                {
                    listView.Visibility = Visibility.Hidden;
                };
                sb.Begin();
            }
        }

        /// <summary>
        /// Makes the list visible and hit-testable, fades it to 0.85 and slides it in from the
        /// right. For example, with Width 300, X goes from 300 to 0 over speed_animation seconds
        /// with quartic easing. Focus then goes to the list and its selected row, and index 0 is
        /// selected when nothing is.
        /// </summary>
        void ActiveList(ListView listView)
        {
            if (GetListviewPositionProperty(listView) != ListviewPosition.Active)
            {
                SetListviewPositionProperty(listView, ListviewPosition.Active);
                listView.Visibility = Visibility.Visible;
                listView.IsHitTestVisible = true;
                var animation1 = new DoubleAnimation()
                {
                    From = listView.Opacity,
                    To = 0.85,
                    Duration = new Duration(TimeSpan.FromSeconds(speed_animation))
                };
                var sb1 = new Storyboard();
                sb1.Children.Add(animation1);
                Storyboard.SetTarget(animation1, listView);
                Storyboard.SetTargetProperty(animation1, new PropertyPath("Opacity"));
                sb1.Begin();

                TranslateTransform translate = new TranslateTransform();
                listView.RenderTransform = translate;
                // Used when Width is NaN, which is the case when the list has no explicit width.
                double width = 200;
                if (!double.IsNaN(listView.Width))
                {
                    width = listView.Width;
                }
                // open animate
                var animationOut1 = new DoubleAnimation()
                {
                    From = width,
                    To = 0,
                    Duration = TimeSpan.FromSeconds(speed_animation),
                    EasingFunction = new QuarticEase()
                };
                translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);
                listView.Focus();

                if (listView.SelectedItem == null)
                {
                    listView.SelectedIndex = 0;
                }
                listView.ScrollIntoView(listView.SelectedItem);
                ListViewItem itemAfter = listView.ItemContainerGenerator.ContainerFromIndex(listView.SelectedIndex) as ListViewItem;
                if (itemAfter != null)
                    itemAfter.Focus();
            }
        }
        /// <summary>
        /// Shows the list dimmed to 0.7 and not hit-testable, sliding it right by the owner's
        /// width. For example, an owner 250 wide leaves X at 250, so the list sits beside the
        /// active one.
        /// </summary>
        void PreviewList(ListView listView, ListView ownerListview)
        {
            if (GetListviewPositionProperty(listView) != ListviewPosition.Preview)
            {
                listView.Visibility = Visibility.Visible;
                listView.IsHitTestVisible = false;
                var animation1 = new DoubleAnimation()
                {
                    From = listView.Opacity,
                    To = 0.7,
                    Duration = new Duration(TimeSpan.FromSeconds(speed_animation))
                };
                var sb1 = new Storyboard();
                sb1.Children.Add(animation1);
                Storyboard.SetTarget(animation1, listView);
                Storyboard.SetTargetProperty(animation1, new PropertyPath("Opacity"));
                sb1.Begin();

                TranslateTransform translate = new TranslateTransform();
                listView.RenderTransform = translate;
                // open animate
                var animationOut1 = new DoubleAnimation()
                {
                    From = 0,
                    To = ownerListview.Width,
                    Duration = TimeSpan.FromSeconds(speed_animation),
                    EasingFunction = new QuarticEase()
                };
                translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);
                SetListviewPositionProperty(listView, ListviewPosition.Preview);
            }
        }
        /// <summary>
        /// Stops at the last item. From no selection (-1) with at least one item, -1 + 1 &lt; Count
        /// holds, so the first item is selected.
        /// </summary>
        private void NextSelect(ListView listView)
        {
            if (listView.SelectedIndex + 1 < listView.Items.Count)
            {
                listView.SelectedIndex += 1;
                listView.ScrollIntoView(listView.SelectedItem);
                ListViewItem item = listView.ItemContainerGenerator.ContainerFromIndex(listView.SelectedIndex) as ListViewItem;
                if (item != null)
                    item.Focus();
            }
        }
        /// <summary>
        /// Stops at the first item; with no selection (-1) nothing changes.
        /// </summary>
        private void PrevSelect(ListView listView)
        {
            if (listView.SelectedIndex - 1 >= 0 && listView.Items.Count > 0)
            {
                listView.SelectedIndex -= 1;
                listView.ScrollIntoView(listView.SelectedItem);
                ListViewItem item = listView.ItemContainerGenerator.ContainerFromIndex(listView.SelectedIndex) as ListViewItem;
                if (item != null)
                    item.Focus();
            }
        }

        /// <summary>
        /// Slides the channel list right by the group list's width, makes it not hit-testable,
        /// fades the group list in from 0 to 1 and focuses the selected group.
        /// </summary>
        void ShowGroupList()
        {
            TranslateTransform translate = new TranslateTransform();
            channelList.RenderTransform = translate;
            // With no channels or no saved group, a made-up Left key is sent through Command
            // without being awaited.
            if (channelList.Items.Count == 0 || AppSettings.PlayGroup == -1)
            {
                KeyEventArgs args = new KeyEventArgs(System.Windows.Input.Keyboard.PrimaryDevice, System.Windows.Input.Keyboard.PrimaryDevice.ActiveSource, 0, Key.Left);
                Command(args);
            }
            else
            {
                channelList.Opacity = 0.9;
            }
            var animationOut1 = new DoubleAnimation()
            {
                From = 0,
                To = groupList.Width,
                Duration = TimeSpan.FromSeconds(0.2),
                EasingFunction = new QuarticEase()
            };
            translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);

            channelList.IsHitTestVisible = false;

            DoubleAnimation animation2 = new DoubleAnimation
            {
                From = 0,
                To = 1.0f,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };

            groupList.Visibility = Visibility.Visible;
            Storyboard sb2 = new Storyboard();
            sb2.Children.Add(animation2);
            Storyboard.SetTarget(animation2, groupList);
            Storyboard.SetTargetProperty(animation2, new PropertyPath("Opacity"));
            sb2.Begin();

            if(groupList.SelectedItem != null)
            {
                groupList.ScrollIntoView(groupList.SelectedItem);
                ListViewItem itemAfter = groupList.ItemContainerGenerator.ContainerFromIndex(groupList.SelectedIndex) as ListViewItem;
                if (itemAfter != null)
                    itemAfter.Focus();
            }
        }

        /// <summary>
        /// Reverses ShowGroupList: the channel list slides back to X 0 at full opacity and becomes
        /// hit-testable again. The group list fades out and is set Hidden when its storyboard
        /// completes. An empty channel list closes the whole menu.
        /// </summary>
        void HideGroupList()
        {
            TranslateTransform translate = new TranslateTransform();
            channelList.RenderTransform = translate;
            channelList.IsHitTestVisible = true;
            if (channelList.Items.Count == 0)
            {
                CloseAllMenu();
            }
            channelList.Opacity = 1;
            var animationOut1 = new DoubleAnimation()
            {
                From = groupList.Width,
                To = 0,
                Duration = TimeSpan.FromSeconds(0.2),
                EasingFunction = new QuarticEase()
            };
            translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);

            DoubleAnimation animation2 = new DoubleAnimation
            {
                From = 1.0f,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            Storyboard sb2 = new Storyboard
            {
                Children = { animation2 }
            };
            Storyboard.SetTarget(animation2, groupList);
            Storyboard.SetTargetProperty(animation2, new PropertyPath("Opacity"));
            sb2.Completed += (s, e) =>
            {
                groupList.Visibility = Visibility.Hidden;
            };
            sb2.Begin();
            sb2.Children.Clear();
        }
        /// <summary>
        /// Fades the channel list from 0.9 to 0 while leaving it Visible. It dims the group list to
        /// 0.9, makes it not hit-testable and slides it right by the playlist list's width, then
        /// fades the playlist list in.
        /// </summary>
        void ShowChannelList()
        {
            DoubleAnimation animation2 = new DoubleAnimation
            {
                From = 0.9,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            channelList.Visibility = Visibility.Visible;
            Storyboard sb2 = new Storyboard();
            sb2.Children.Add(animation2);
            Storyboard.SetTarget(animation2, channelList);
            Storyboard.SetTargetProperty(animation2, new PropertyPath("Opacity"));
            sb2.Begin();

            TranslateTransform translate = new TranslateTransform();
            groupList.RenderTransform = translate;
            var animationOut1 = new DoubleAnimation()
            {
                From = 0,
                To = playlistList.Width,
                Duration = TimeSpan.FromSeconds(0.2),
                EasingFunction = new QuarticEase()
            };
            translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);
            groupList.IsHitTestVisible = false;
            groupList.Opacity = 0.9;
            DoubleAnimation animation22 = new DoubleAnimation
            {
                From = 0,
                To = 1.0f,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            playlistList.Visibility = Visibility.Visible;
            Storyboard sb22 = new Storyboard();
            sb22.Children.Add(animation22);
            Storyboard.SetTarget(animation22, playlistList);
            Storyboard.SetTargetProperty(animation22, new PropertyPath("Opacity"));
            sb22.Begin();
        }

        /// <summary>
        /// Reverses ShowChannelList: the channel list fades back to 0.9 and the group list slides
        /// back to X 0 and becomes hit-testable at full opacity. The playlist list fades out and is
        /// set Hidden on completion.
        /// </summary>
        void HideChannelList()
        {
            DoubleAnimation animation2 = new DoubleAnimation
            {
                From = 0,
                To = 0.9,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            channelList.Visibility = Visibility.Visible;
            Storyboard sb2 = new Storyboard();
            sb2.Children.Add(animation2);
            Storyboard.SetTarget(animation2, channelList);
            Storyboard.SetTargetProperty(animation2, new PropertyPath("Opacity"));
            sb2.Begin();

            TranslateTransform translate = new TranslateTransform();
            groupList.RenderTransform = translate;
            var animationOut1 = new DoubleAnimation()
            {
                To = 0,
                From = playlistList.Width,
                Duration = TimeSpan.FromSeconds(0.2),
                EasingFunction = new QuarticEase()
            };
            translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);
            groupList.IsHitTestVisible = true;
            groupList.Opacity = 1;
            DoubleAnimation animation22 = new DoubleAnimation
            {
                From = 1.0f,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            Storyboard sb22 = new Storyboard
            {
                Children = { animation22 }
            };
            Storyboard.SetTarget(animation22, playlistList);
            Storyboard.SetTargetProperty(animation22, new PropertyPath("Opacity"));
            sb22.Completed += (s, e) =>
            {
                playlistList.Visibility = Visibility.Hidden;
            };
            sb22.Begin();
        }
        /// <summary>
        /// Does the same as ShowChannelList, except the channel fade starts from its current
        /// opacity; it then focuses the playlist list and its selected row.
        /// </summary>
        void ShowPlaylistList()
        {
            DoubleAnimation animation2 = new DoubleAnimation
            {
                From = channelList.Opacity,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            channelList.Visibility = Visibility.Visible;
            Storyboard sb2 = new Storyboard();
            sb2.Children.Add(animation2);
            Storyboard.SetTarget(animation2, channelList);
            Storyboard.SetTargetProperty(animation2, new PropertyPath("Opacity"));
            sb2.Begin();

            TranslateTransform translate = new TranslateTransform();
            groupList.RenderTransform = translate;
            var animationOut1 = new DoubleAnimation()
            {
                From = 0,
                To = playlistList.Width,
                Duration = TimeSpan.FromSeconds(0.2),
                EasingFunction = new QuarticEase()
            };
            translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);
            groupList.IsHitTestVisible = false;
            groupList.Opacity = 0.9;
            DoubleAnimation animation22 = new DoubleAnimation
            {
                From = 0,
                To = 1.0f,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            playlistList.Visibility = Visibility.Visible;
            Storyboard sb22 = new Storyboard();
            sb22.Children.Add(animation22);
            Storyboard.SetTarget(animation22, playlistList);
            Storyboard.SetTargetProperty(animation22, new PropertyPath("Opacity"));
            sb22.Begin();
            playlistList.Focus();

            if(playlistList.SelectedItem != null)
            {
                playlistList.ScrollIntoView(playlistList.SelectedItem);
                ListViewItem itemAfter = playlistList.ItemContainerGenerator.ContainerFromIndex(playlistList.SelectedIndex) as ListViewItem;
                if (itemAfter != null)
                    itemAfter.Focus();
            }
        }

        /// <summary>
        /// Runs the same steps as HideChannelList.
        /// </summary>
        void HidePlaylistList()
        {
            DoubleAnimation animation2 = new DoubleAnimation
            {
                From = 0,
                To = 0.9,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            channelList.Visibility = Visibility.Visible;
            Storyboard sb2 = new Storyboard();
            sb2.Children.Add(animation2);
            Storyboard.SetTarget(animation2, channelList);
            Storyboard.SetTargetProperty(animation2, new PropertyPath("Opacity"));
            sb2.Begin();

            TranslateTransform translate = new TranslateTransform();
            groupList.RenderTransform = translate;
            var animationOut1 = new DoubleAnimation()
            {
                To = 0,
                From = playlistList.Width,
                Duration = TimeSpan.FromSeconds(0.2),
                EasingFunction = new QuarticEase()
            };
            translate.BeginAnimation(TranslateTransform.XProperty, animationOut1);
            groupList.IsHitTestVisible = true;
            groupList.Opacity = 1;
            DoubleAnimation animation22 = new DoubleAnimation
            {
                From = 1.0f,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(0.2))
            };
            Storyboard sb22 = new Storyboard
            {
                Children = { animation22 }
            };
            Storyboard.SetTarget(animation22, playlistList);
            Storyboard.SetTargetProperty(animation22, new PropertyPath("Opacity"));
            sb22.Completed += (s, e) =>
            {
                playlistList.Visibility = Visibility.Hidden;
            };
            sb22.Begin();
        }

        /// <summary>
        /// Removes the playing mark from the channel at the stored group and channel indexes, then
        /// stores the current selections. The stored indexes must exist in GroupListData; the
        /// starting 0/0 needs at least one group with one channel.
        /// </summary>
        void MemorySelectPlay()
        {
            // last play is false
            GroupListData[play_select["group"]].Channels[play_select["channel"]].IsPlay = false;
            // save new play selection
            play_select["channel"] = channelList.SelectedIndex;
            play_select["group"] = groupList.SelectedIndex;

        }
        /// <summary>
        /// Reselects the stored group. ChannelListData is rebuilt from that group when the group
        /// changed or the channel index differs. For example, with stored group 2 and channel 4
        /// while group 2 and channel 1 are selected, the list is rebuilt from group 2 and index 4
        /// is then selected and focused.
        /// </summary>
        void RestoreSelectPlay()
        {
            bool is_update_group = false;
            if(groupList.SelectedIndex != play_select["group"])
            {
                groupList.SelectedIndex = play_select["group"];
                groupList.ScrollIntoView(groupList.SelectedItem);
                is_update_group = true;
            }
            if (channelList.SelectedIndex != play_select["channel"] || is_update_group)
            {
                ChannelListData.Clear();
                foreach (Channel i in ((Group)groupList.SelectedItem).Channels)
                {
                    ChannelListData.Add(i);
                }
            }
            channelList.SelectedIndex = play_select["channel"];
            ListViewItem itemAfter = channelList.ItemContainerGenerator.ContainerFromIndex(channelList.SelectedIndex) as ListViewItem;
            if (itemAfter != null)
                itemAfter.Focus();
        }
        /// <summary>
        /// Does nothing without a selected group. Otherwise it cancels the previous EPG token,
        /// refills ChannelListData with the group's own Channel objects, starts LoadEpg with a
        /// fresh token without awaiting it, and scrolls to the first channel.
        /// </summary>
        void LoadChannel()
        {
            if (groupList.SelectedItem != null)
            {
                cts_epg.Cancel();
                ChannelListData.Clear();
                foreach (Channel channel in ((Group)groupList.SelectedItem).Channels)
                {
                    ChannelListData.Add(channel);
                }
                cts_epg = new CancellationTokenSource();
                LoadEpg(cts_epg.Token);
                if (channelList.Items.Count > 0)
                {
                    channelList.ScrollIntoView(channelList.Items[0]);
                }
            }
        }

        /// <summary>
        /// Throttle example: if index 3 was loaded at time T, another call for index 3 at T+30 s is
        /// skipped, while T+61 s or any other index loads again. The index and deadline are
        /// recorded before the awaits, so a second call for the same playlist during a load is
        /// skipped.
        /// </summary>
        async Task LoadGroups()
        {
            if (SelectPlaylistTicks < DateTime.Now.Ticks || lastSelectPlaylist != playlistList.SelectedIndex)
            {

                // With no playlist selected, for example an empty list at first run, there is
                // nothing to load.
                Playlist select_playlist = (Playlist)playlistList.SelectedItem;
                if (select_playlist == null)
                {
                    return;
                }
                lastSelectPlaylist = playlistList.SelectedIndex;

                // The deadline is 60 s past the local clock, which is 600,000,000 ticks of 100 ns.
                SelectPlaylistTicks = DateTime.Now.Ticks + TimeSpan.FromSeconds(60).Ticks;
                // The playlist carries this flag while its groups load; an early return above
                // never sets it.
                select_playlist.SetGroupLoad = true;
                try
                {
                    // Only Ottplayer playlists are loaded. For any other type, or an unknown
                    // provider, GroupListData stays as it was.
                    if (select_playlist.Type == PlaylistType.OttplayerTv)
                    {
                        Provider provider = GetProvider(select_playlist.ProviderId);
                        if (provider != null)
                        {
                            Ottplayer ottplayer = new Ottplayer();
                            // The service calls run in order: login, then the groups and channels
                            // requested with the login result, then the EPG.
                            ResponseLogin response_login = await ottplayer.Login(provider.LoginDecrypt, provider.PasswordDecrypt, provider.DeviceIdDecrypt);
                            Groups groups_response = await ottplayer.GetGroups(response_login.Result);

                            Dictionary<long, string> groups_dic = new Dictionary<long, string>();
                            foreach (GroupElement gr in groups_response.Result)
                            {
                                // Dictionary.Add throws on a repeated group id, which ends in the
                                // catch below.
                                groups_dic.Add(gr.Id, gr.Title);
                            }
                            List<string> channel_ids = new List<string>();
                            Channels channels_response = await ottplayer.GetChannels(response_login.Result, select_playlist.IdDecrypt);
                            Dictionary<string, ObservableCollection<Channel>> ottplayer_channel = new Dictionary<string, ObservableCollection<Channel>>();
                            foreach (ChannelElement ch in channels_response.Result)
                            {
                                // Channels are bucketed by group title, so two groups with the
                                // same title merge into one.
                                string group_title = groups_dic[ch.Group_id];
                                if (!ottplayer_channel.ContainsKey(group_title))
                                {
                                    ottplayer_channel.Add(group_title, new ObservableCollection<Channel>());
                                }
                                ottplayer_channel[group_title].Add(new Channel
                                {
                                    IsPlay = false,
                                    Name = ch.Name,
                                    Pic = ch.Pict,
                                    Url = ch.Href,
                                    Epg_id = ch.Epg_id,
                                });
                                // Channels with an EPG id of 0 are not requested, and LoadEpg
                                // later gives them "---".
                                if (ch.Epg_id != 0)
                                {
                                    channel_ids.Add(ch.Epg_id.ToString());
                                }
                            }
                            Ottplayer.Epg epg = await ottplayer.GetEpg(channel_ids, 1, 1);
                            // A load that another playlist's selection overtook while it awaited
                            // leaves the lists to that playlist's own load.
                            if (select_playlist == playlistList.SelectedItem)
                            {
                                OttplayerEPG = epg;
                                GroupListData.Clear();
                                foreach (KeyValuePair<string, ObservableCollection<Channel>> entry in ottplayer_channel)
                                {
                                    GroupListData.Add(new Group() { Name = entry.Key, Channels = entry.Value, IsActive = false });
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // A failed load (no answer, a refused login, a channel of an unknown group)
                    // may be retried at once, and leaves no other playlist's groups on show.
                    SelectPlaylistTicks = 0;
                    if (select_playlist == playlistList.SelectedItem)
                    {
                        GroupListData.Clear();
                    }
                }
                // Reached after success or after any caught failure, so the loading flag is always
                // cleared once it was set.
                select_playlist.SetGroupLoad = false;
            }
        }

        

        void ClearChannel()
        {
            ChannelListData.Clear();
        }

        /// <summary>
        /// Linear search returning the first provider with a matching Id, or null when none
        /// matches.
        /// </summary>
        private Provider GetProvider(string ProviderId)
        {
            foreach (Provider p in AppSettings.Providers)
            {
                if (p.Id == ProviderId)
                {
                    return p;
                }
            }
            return null;
        }
        /// <summary>
        /// For each shown channel, it sets CurrentProgram to the title of an EPG entry with the
        /// same id whose start and stop span the current UTC time. When several match, the last one
        /// wins, and the title is cut to 40 characters. A channel with no match gets "---". The
        /// token is checked before each channel, and the console messages mark start, interruption
        /// and end.
        /// </summary>
        private async Task LoadEpg(CancellationToken token)
        {
            Console.WriteLine("Долгий метод начал работу...");
            try
            {
                foreach (Channel ch in ChannelListData)
                {
                    if (token.IsCancellationRequested)
                    {
                        Console.WriteLine("Долгий метод был прерван.");
                        return;
                    }
                    // Kept when Epg_id is 0 or no entry spans the current time.
                    string cp = "---";
                    if (ch.Epg_id != 0)
                    {
                        foreach (EpgItem ep in OttplayerEPG.Result)
                        {
                            if (ep.Id == ch.Epg_id)
                            {
                                DateTime start = DateTime.Parse(ep.Start);
                                DateTime end = DateTime.Parse(ep.Stop);
                                if ((start < DateTime.UtcNow) && (end > DateTime.UtcNow))
                                {
                                    cp = TruncateWithEllipsis(ep.Title, 40);
                                }
                            }
                        }
                    }
                    ch.CurrentProgram = cp;

                }
                Console.WriteLine("Долгий метод завершил работу.");
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown unchanged, and other exceptions, such as a Start or
                // Stop that does not parse, are not caught here.
                throw;
            }
        }
        /// <summary>
        /// Strings of up to maxLength characters are returned unchanged. For example, a
        /// 45-character title with maxLength 40 becomes its first 40 characters plus "...", 43
        /// characters in all.
        /// </summary>
        private static string TruncateWithEllipsis(string input, int maxLength)
        {
            if (input.Length <= maxLength)
                return input;

            return input.Substring(0, maxLength) + "...";
        }
        /// <summary>
        /// Has an empty body.
        /// </summary>
        void CorrectFocus()
        {
        }
    }
}

/*
 * A named channel group; its observable Channels collection signals additions and removals to
 * bound lists.
 */
using System.Collections.ObjectModel;

namespace WpfApp1.models
{
    public class Group
    {
        public string Name { get; set; }
        public ObservableCollection<Channel> Channels { get; set; } = new ObservableCollection<Channel>();
        public bool IsActive { get; set; }
    }
}

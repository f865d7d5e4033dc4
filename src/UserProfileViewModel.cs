/*
 * Bindable user profile holding a display name that starts as a default guest label and announces
 * each change.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

public class UserProfileViewModel : INotifyPropertyChanged
{
    private string _userName = "Гость";
    public string UserName
    {
        get => _userName;
        set
        {
            _userName = value;
            // Raises on every assignment, equal values included; the literal must match the
            // property name.
            OnPropertyChanged("UserName");
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}

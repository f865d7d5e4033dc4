namespace WpfApp1.models.Enums
{
    /// <summary>
    /// Portal playlists are recognised by their source and never stored.
    /// </summary>
    public enum PlaylistType { OttplayerTv, OttplayerPortal }
}

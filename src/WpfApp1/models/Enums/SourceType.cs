/*
 * Kinds of provider account; Ottplayer is the only member.
 */
namespace WpfApp1.models.Enums
{
    public enum SourceType { Ottplayer }
}

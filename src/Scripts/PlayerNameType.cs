/// <summary>
/// Five kinds of player name; generated, the first, is the default.
/// </summary>
public enum PlayerNameType
{
    generated,
    normal,
    facebook,
    gamecenter,
    own
}

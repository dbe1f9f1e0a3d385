/// <summary>
/// The account a save is bound to, as kept in GameData.state.
/// </summary>
public enum InterfaceType
{
    Facebook = 2
}

/// <summary>
/// The megaphone panel under the name NewLobbyManager's field uses; it is MegaphoneManager.
/// </summary>
public class MegaPhonePanel : MegaphoneManager
{
}

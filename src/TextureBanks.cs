/// <summary>
/// The texture banks the game keeps a reference to in Globals; nothing of it is used yet.
/// </summary>
public class TextureBanks
{
}

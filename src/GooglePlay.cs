/// <summary>
/// The Google Play services the game controller keeps a reference to; nothing of it is used yet.
/// </summary>
public class GooglePlay
{
}

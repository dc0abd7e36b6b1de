/// <summary>
/// The argument type of FileLoader.SetSprite, which never reads it.
/// </summary>
public class SpriteObj
{
}

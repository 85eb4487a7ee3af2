/// <summary>
/// The reason passed to an egg's _closeHandler; sellSuccess is its only value.
/// </summary>
public enum AppleCollectUICloseType
{
    sellSuccess
}

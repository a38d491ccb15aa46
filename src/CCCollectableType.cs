/// <summary>
/// Enumerates the two collectable kinds, coin and diamond.
/// </summary>
public enum CCCollectableType {
    COIN,
    DIAMOND
}

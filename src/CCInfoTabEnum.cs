/// <summary>
/// Enumerates the info tab choices ALL, CONSOLE and MOBILE.
/// </summary>
public enum CCInfoTabEnum {
    ALL,
    CONSOLE,
    MOBILE
}

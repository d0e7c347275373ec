/// <summary>
/// Lists info keys; the version key is the only one defined.
/// </summary>
public enum MCDBInfoKey
{
    /// <summary>
    /// Declared first without an initializer, so its underlying value is 0.
    /// </summary>
    key_Version,
}

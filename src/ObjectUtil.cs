/// <summary>
/// Null checks usable as plain calls or as extension methods.
/// </summary>
public static class ObjectUtil
{
    public static bool IsNull(this object obj)
    {
        return obj == null;
    }

    public static bool IsNotNull(this object obj)
    {
        return obj != null;
    }
}

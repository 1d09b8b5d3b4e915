using System;

/// <summary>
/// Converts between a feet pack and its store product id, e.g. FEET_15 and "feet_15".
/// </summary>
public static class ProductKeyExtensions
{
    public static string GetKey(this ProductKey key)
    {
        return key.ToString().ToLowerInvariant();
    }

    public static ProductKey GetEnumFromKey(this string key)
    {
        return (ProductKey)Enum.Parse(typeof(ProductKey), key, true);
    }
}

using UnityEngine;

/// <summary>
/// Marks a field as holding a localization key. Any special inspector handling depends on a drawer
/// for this attribute.
/// </summary>
public class LocalizationKeyAttribute : PropertyAttribute
{
}

using System;

/// <summary>
/// Аттрибут 'DefaultLocAttribute', его можно назначить каждому из вариантов enum {WorldLocalization} 
/// </summary>
public class DefaultLocAttribute : Attribute
{
    /// <summary>
    /// Default text for an enum value.
    /// </summary>
    public string DefaultValue;
    public DefaultLocAttribute(string val)
    {
        DefaultValue = val;
    }
}
/// <summary>
/// Аттрибут 'DescLocAttribute', его можно назначить каждому из вариантов enum {WorldLocalization} 
/// </summary>
public class DescLocAttribute : Attribute
{
    /// <summary>
    /// Free-text description of an enum value.
    /// </summary>
    public string Description;
    public DescLocAttribute(string val)
    {
        Description = val;
    }
}

using System;

/// <summary>
/// Attribute that carries one category string, set in its constructor.
/// </summary>
public class CatLocAttribute : Attribute
{
    public string Category;
    
    public CatLocAttribute(string val)
    {
        Category = val;
    }
}

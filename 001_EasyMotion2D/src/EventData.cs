using System;


/// <summary>
/// Event data from handling via C#
/// </summary>
public class EventData : EventArgs
{
    /// <summary>
    /// item index
    /// </summary>
    public int elementIndex;


    /// <summary>
    /// Use for copy text (click event)
    /// </summary>
    public string elementText;

    /// <summary>
    /// item name
    /// </summary>
    public string elementName;


    /// <summary>
    /// Additional data
    /// </summary>
    public object value = string.Empty;


    /// <summary>
    /// event dispatting params
    /// </summary>
    /// <param name="elementText">Copy data</param>
    /// <param name="text">Set by name</param>
    public EventData( int elementIndex, string elementText, string text )
    {
        this.elementName = text;
        this.elementIndex = elementIndex;
        this.elementText = elementText;
    }


    /// <summary>
    /// event dispatting params
    /// </summary>
    /// <param name="elementText">Copy data</param>
    /// <param name="text">Set by name</param>
    /// <param name="value">parametr</param>
    public EventData( int elementIndex, string elementText, string text, object value )
    {
        // FacebookController passes null here, so value may be null in callbacks.
        this.elementName = text;
        this.elementIndex = elementIndex;
        this.elementText = elementText;
        this.value = value;
    }

    
    public override string ToString()
    {
        return string.Format("{{idx ={0} text = {1} name={2} value = {3}}}", elementIndex, elementText, elementName, value ); 
    }
}

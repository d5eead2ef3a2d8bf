using UnityEngine;
using System;

#region GAUserTimer
/// <summary>
/// Times one user action between Start and Stop; the constructors call Start themselves.
/// </summary>
public class GAUserTimer {
	string m_Category = string.Empty;
	public string Category {
		get { return m_Category; }
		set { m_Category = value; }
	}
	
	string m_Variable = string.Empty;
	public string Variable {
		get { return m_Variable; }
		set { m_Variable = value; }
	}
	
	string m_Label = string.Empty;
	public string Label {
		get { return m_Label; }
		set { m_Label = value; }
	}
	
	long startTime = 0;
	long endTime = 0;
	
	// Initializes a new instance of the GAUserTimer class.
	public GAUserTimer(string category, string variable) {
		Category = category;
		Variable = variable;
		this.Start();
	}
	
	public GAUserTimer(string category, string variable, string label) {
		Category = category;
		Variable = variable;
		Label = label;
		this.Start();
	}
	
	public void Start() {
		startTime = GoogleAnalytics.instance.GetEpochTime();
	}
	
	public void Stop() {
		endTime = GoogleAnalytics.instance.GetEpochTime();
	}
	
	// gets the elapsed time in milliseconds
	internal long GetElapsedMilliseconds() {
		// Zero means Start or Stop was never called, so an unfinished timer throws instead of
		// reporting a value.
		if (startTime == 0 || endTime == 0)
			throw new System.ArgumentException("To get the elapsed time please specify the start and end time");
		
		// users_timing_value tag is expected as milliseconds
		return (endTime - startTime) * 1000;
	}
	
	/// <summary>
	/// Builds the timing part of the analytics request: name, category, value in milliseconds, and
	/// an optional label, all escaped.
	/// </summary>
	public string ToUrlParamString() {
		string urlParams = "14(90!";
		
		// the user's timing name
		urlParams += Uri.EscapeDataString(this.Variable);

		// users_timing_category tag
		urlParams += "*" + Uri.EscapeDataString(this.Category);
		
		// users_timing_value tag
        urlParams += "*" + this.GetElapsedMilliseconds().ToString();
		
		// users_timing_label tag
		if (this.Label != null) {
			urlParams += "*" + Uri.EscapeDataString(this.Label);	
		}
		
		urlParams += ")";
		
		// Custom Variables
		// Add user timing value as Custom Metric
		urlParams += "(90!" + this.GetElapsedMilliseconds().ToString() + ")";
		
		return urlParams;
	}
}
#endregion

// Listener interface
public interface IAlertViewListener {
	
	#region Public Methods
	
	/// <summary>
	/// Fires when the user taps on the alert button
	/// </summary>
	/// <param name="s">Button Text</param>
	void onAlertButtonClicked(string s);

	/// <summary>
	/// Fires when the user taps on the alert negative button
	/// </summary>
	/// <param name="s">Button Text</param>
	void onAlertNegativeButtonClicked(string s);

	#endregion
}

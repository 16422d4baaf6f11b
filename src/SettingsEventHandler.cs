/*
 * Apply raises ApplySettings, then ApplyResSettings, skipping either one when nothing has
 * subscribed to it.
 */
using UnityEngine;

public class SettingsEventHandler : Manager<SettingsEventHandler>
{
	public delegate void SettingsDelegate();
	public event SettingsDelegate ApplySettings;
	public event SettingsDelegate ApplyResSettings;

	public void Apply()
	{
		if (ApplySettings != null) ApplySettings();
		if (ApplyResSettings != null) ApplyResSettings();
	}
}

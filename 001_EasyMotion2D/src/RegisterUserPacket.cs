/*
 * Builds the registration request for player/register/. It carries account fields, the locale, the
 * device id, the screen id and a snapshot of Unity SystemInfo hardware data. Boolean capabilities
 * go as 1 or 0, and numbers go through AddIntField, apart from systemMemorySize.
 */
using UnityEngine;

internal class RegisterUserPacket : Packet
{

	internal RegisterUserPacket(string mail, string pass, string uid, string locale, EScreenID screenID)
	{
		if (World.UseDebugLog)
		{
			// Writes the locale at error log level, only when World.UseDebugLog is set.
			Debug.LogError("PacketRegisterUser PacketRegisterUser " + locale);
		}
		m_form.AddField("locale", locale);
		m_form.AddField("mail", mail);
		m_form.AddField("password", pass);
		m_form.AddField("device_ID", uid);
		FormParams obj = m_form;
		string text = "sc_id";
		// The enum is sent as its number, so a screen id of 12 becomes the string "12" under
		// sc_id.
		int num = (int)screenID;
		obj.AddField(text, num.ToString());
		m_form.AddField("deviceModel", SystemInfo.deviceModel);
		m_form.AddIntField("graphicsDeviceID", SystemInfo.graphicsDeviceID);
		m_form.AddField("graphicsDeviceName", SystemInfo.graphicsDeviceName);
		m_form.AddField("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor);
		m_form.AddIntField("graphicsDeviceVendorID", SystemInfo.graphicsDeviceVendorID);
		m_form.AddField("graphicsDeviceVersion", SystemInfo.graphicsDeviceVersion);
		m_form.AddIntField("graphicsMemorySize", SystemInfo.graphicsMemorySize);
		m_form.AddIntField("graphicsPixelFillrate", SystemInfo.graphicsPixelFillrate);
		m_form.AddIntField("graphicsShaderLevel", SystemInfo.graphicsShaderLevel);
		m_form.AddField("operatingSystem", SystemInfo.operatingSystem);
		m_form.AddIntField("processorCount", SystemInfo.processorCount);
		m_form.AddField("processorType", SystemInfo.processorType);
		m_form.AddIntField("supportsImageEffects", SystemInfo.supportsImageEffects ? 1 : 0);
		m_form.AddIntField("supportsRenderTextures", SystemInfo.supportsRenderTextures ? 1 : 0);
		m_form.AddIntField("supportsShadows", SystemInfo.supportsShadows ? 1 : 0);
		m_form.AddIntField("supportsVertexPrograms", SystemInfo.supportsVertexPrograms ? 1 : 0);
		// Concatenating with the empty string turns the size into a decimal string for AddField.
		m_form.AddField("systemMemorySize", string.Empty + SystemInfo.systemMemorySize);
	}

	/// <summary>
	/// Returns false, while the form itself still carries the screen id as sc_id.
	/// </summary>
	protected override bool IsSendScreenId()
	{
		return false;
	}

	internal override string GetModelName()
	{
		return "user;current_user";
	}

	internal override string GetAddUrl()
	{
		return "player/register/";
	}
}

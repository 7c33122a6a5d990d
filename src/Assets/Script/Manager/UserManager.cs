/*
 * Keeps one UserProperty record of the player's counters and best results, stored in PlayerPrefs
 * under one fixed key as a base64 string of the record's binary-serialized bytes. Initialize loads
 * it: if the key exists the string is decoded back into the record, otherwise a fresh record with
 * its field defaults is created and written at once. Other code changes fields on userProperty
 * directly and then calls SaveProperty to write the whole record back.
 */
using UnityEngine;
using PelbeLor.Library.Unity;
using System;
using PelbeLor.Library;

[Serializable]
public class UserProperty
{
    public int freeGiftTime;
    public int shareGiftTime;
	public int playCount;
	public int bestMode = 2;
	public int bestScore;
	public int[] bestMove = { 999999, 999999, 999999, 999999, 999999, 999999 };
	public float[] bestTime = { 999999f, 999999f, 999999f, 999999f, 999999f, 999999f };
	public int swapTilesNum = 3;

	public UserProperty()
	{
        
	}
}

public class UserManager : TMonoSingleton<UserManager>
{
	private static readonly string m_kUserString = "UserProperty";
	private UserProperty m_userProperty;

    public UserManager() { }

	public UserProperty userProperty
	{
		get { return m_userProperty; }
		set { m_userProperty = value; }
	}

	public override void Initialize()
	{
		loadProperty();
	}

	private void initProperty()
	{
		m_userProperty = new UserProperty();
		saveProperty(false);
	}

	public bool SaveProperty(bool isForce)
	{
		return saveProperty(isForce);
	}

	private bool saveProperty(bool isForce = false)
	{
		bool result = save(m_userProperty, m_kUserString);
		if(!result)
		{
			return false;
		}

		return true;
	}

	private bool save(UserProperty property, string key)
	{
		byte[] data = BinaryUtil<UserProperty>.Serialize(property);
		PlayerPrefs.SetString(key, Utility.BytesToBase64String(data));
		// Flushes PlayerPrefs to storage right away instead of waiting for the application to
		// quit.
		PlayerPrefs.Save();
		return true;
	}

	private bool loadProperty()
	{
		if(PlayerPrefs.HasKey(m_kUserString))
		{
			m_userProperty = BinaryUtil<UserProperty>.Deserialize(Utility.Base64StringToBytes(PlayerPrefs.GetString(m_kUserString)));
		}
		else
		{
			initProperty();
		}
		return true;
	}
}

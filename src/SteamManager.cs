using UnityEngine;

//STEAM MANAGER TEMP SCRIPT FOR DEMO

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
	/// <summary>
	/// Always false here, so any code that checks Steam is treated as not initialised.
	/// </summary>
	public static bool Initialized
	{
		get
		{
			return false;
		}
	}
}

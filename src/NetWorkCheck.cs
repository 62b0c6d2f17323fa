/*
 * Polls a fixed web address in an endless coroutine started in Start, re-requesting every three
 * seconds. networkState records whether the last request finished without an error, and
 * getNetWorkStatus returns it.
 */
using UnityEngine;
using System.Collections;

public class NetWorkCheck : MonoBehaviour {
	
	public bool networkState;
	public static NetWorkCheck Instance
	{
		get
		{
			return _instance;
		}
	}
	
	private static NetWorkCheck _instance;
	IEnumerator checkInternetConnection()
	{
		while (true) {
			WWW www = new WWW("http://google.com");
			yield return www;
			if (www.error != null) {
				networkState = false;
				
			} else {
				networkState = true;
			}
			yield return new WaitForSeconds(3);
		}
	}
	void Start ()
	{
		StartCoroutine(checkInternetConnection());
	}
	//methods
	public bool getNetWorkStatus()
	{
		return networkState;
	}
	
}

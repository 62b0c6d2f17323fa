/*
 * Each public method loads one scene by a fixed name through Application.LoadLevel, one method per
 * mode from 3 to 10 parts; loading a scene this way replaces the current scene.
 */
using UnityEngine;

using com.ootii.Messages;

public class MainMenu : MonoBehaviour {

	public void Go3PartMode()
	{
		Application.LoadLevel("3PartMode");
	}
	
	public void Go4PartMode()
	{		
		Application.LoadLevel("4PartMode");
	}
	
	public void Go5PartMode()
	{
		Application.LoadLevel("5PartMode");
	}

	public void Go6PartMode()
	{		
		Application.LoadLevel("6PartMode");
	}

	public void Go7PartMode()
	{		
		Application.LoadLevel("7PartMode");
	}

	public void Go8PartMode()
	{		
		Application.LoadLevel("8PartMode");
	}

	public void Go9PartMode()
	{		
		Application.LoadLevel("9PartMode");
	}

	public void Go10PartMode()
	{		
		Application.LoadLevel("10PartMode");
	}

}

/*
 * Keeps one persistent timer object across scenes. It stores leave times with ES2 as
 * DateTime.ToBinary strings, one global and one per scene, when the app quits, pauses or changes
 * scene. From those stamps it computes offline seconds and each generator's remaining time. Scene
 * loads are requested through the OnStartChangeScene message, and the object tracks the current
 * scene in ActiveScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using com.ootii.Messages;
using System;
using DG.Tweening;
using UnityEngine.Purchasing;

public class TimerSingleton : MonoBehaviour {
    private static TimerSingleton _instance;
	private TimeManager timeManager;
	private MainGeneratorScript mainGen;
	public double numOfflineErn;
	public double offlineSeconds = 5;
	public string ActiveScene = "";
	public string[] nameGenerators;
	private double rewardGet;
	DateTime currentDate;
	DateTime oldDate;
	private bool adplier;
	private bool adMultiplierStatus;
	private float origTime;
    
    /// <summary>
    /// If this is accessed before any Awake has run, it searches the scene for the component and
    /// marks that object persistent.
    /// </summary>
    public static TimerSingleton instance 
	{
        get 
		{
            if (_instance == null)
			{
                _instance = FindObjectOfType<TimerSingleton>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
        }
    }
	

    private void Awake () 
	{
		Application.targetFrameRate = 60;
		
		// The device name is reported only once per install, because the saved "SendDeviceInfo"
		// key skips the report afterwards.
		if(ES2.Exists("SendDeviceInfo"))
		{
		}else{
			MessageDispatcher.SendMessage(this, "OnGA_Report", "Devices:"+SystemInfo.deviceName.ToString(), 0);
			ES2.Save(SystemInfo.deviceName.ToString(), "SendDeviceInfo");
		}
		
		// The first instance is kept and persisted. A later copy, such as one in a reloaded scene,
		// destroys its own GameObject after the device check above has already run.
		if (_instance == null) 
		{
			_instance = this;
			DontDestroyOnLoad(this);
			return;
		}
		if (this != _instance) 
		{
			Destroy(this.gameObject);
		}
    }

    private void OnEnable()
    {
		MessageDispatcher.AddListener("OnStartChangeScene", OnStartChangeScene, true);
		// A GameObject named "Generators" carrying MainGeneratorScript must exist when this object
		// is enabled.
		mainGen = GameObject.Find("Generators").GetComponent<MainGeneratorScript>();
		nameGenerators = mainGen.genNames_Code;
		
		adplier = true;
		MessageDispatcher.SendMessage(this, "OnLoginGameServices", 0, 1);
		
    }
	private void OnDisable()
	{
		MessageDispatcher.RemoveListener("OnStartChangeScene", OnStartChangeScene, true);
	}
	private void OnStartChangeScene(IMessage rMessage) 
	{
		// Whichever scene is loaded, the leave time is stored under the scene being left, before
		// ActiveScene switches to the requested scene.
		ES2.Save(DateTime.Now.ToBinary().ToString(), "sysString_"+ActiveScene);
		ActiveScene = (string)rMessage.Data;
		SceneManager.LoadScene(ActiveScene);
	}

    /// <summary>
    /// Returns 0 when no global stamp has been saved; a stamp written 90 seconds ago gives 90.
    /// </summary>
    public float getTimeOfflineSeconds(){
		float setSeconds = 0f;
		if(ES2.Exists("sysString")){
			currentDate = System.DateTime.Now;
			DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(ES2.Load<string>("sysString")));
			setSeconds = (float)(currentDate - oldDate).TotalSeconds;
		}
		return setSeconds;
	}
	
	/// <summary>
	/// The result is clamped at zero: with time_GenLeft 30, an elapsed time of 10 gives 20, and an
	/// elapsed time of 45 gives 0.
	/// </summary>
	public float getTimeLeft(string genName){
		float setLeftSeconds = 0f;
		if(ES2.Exists("sysString_"+ActiveScene)){
			currentDate = System.DateTime.Now;
			DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(ES2.Load<string>("sysString_"+ActiveScene)));
			TimeSpan ElapsedTime = currentDate - oldDate;
			float cycleTime = ES2.Load<float>("btnName_"+genName+"?tag=progressTime");
			float timeLeft = ES2.Load<float>("btnName_"+genName+"?tag=time_GenLeft");
			if(timeLeft<(float)ElapsedTime.TotalSeconds){
				setLeftSeconds = 0;
			}else{
				setLeftSeconds = timeLeft - (float)ElapsedTime.TotalSeconds;
			}
		}
		return setLeftSeconds;
	}
	
	/// <summary>
	/// When the elapsed time is no longer than timeLeft, this returns their difference, as
	/// getTimeLeft does. Otherwise it returns the stored timeLeft itself.
	/// </summary>
	public float getTimeManager(string genName){
		float setLeftSeconds = 0f;
		if(ES2.Exists("sysString_"+ActiveScene)){
			currentDate = System.DateTime.Now;
			DateTime oldDate = DateTime.FromBinary(Convert.ToInt64(ES2.Load<string>("sysString_"+ActiveScene)));
			TimeSpan ElapsedTime = currentDate - oldDate;
			int amT = Convert.ToInt32(ElapsedTime.TotalSeconds);
			float  cycleTime = ES2.Load<float>("btnName_"+genName+"?tag=progressTime");
			float timeLeft = ES2.Load<float>("btnName_"+genName+"?tag=time_GenLeft");
			if(timeLeft<(float)ElapsedTime.TotalSeconds){
									
				// Elapsed 250 seconds with a cycle of 100 gives 2.5 cycles and a remainder of 50.
				float timesTep = (float)ElapsedTime.TotalSeconds/cycleTime;
				float timeShowPer100 = (float)ElapsedTime.TotalSeconds%cycleTime;
				
				double genAmount = ES2.Load<double>("btnName_"+genName+"?tag=Amount");
				
				double genUnlokedprofitMultiplier = ES2.Load<double>("btnName_"+genName+"?tag=UnlockedprofitMultiplier");
				double genUpgradeprofitMultiplier = ES2.Load<double>("btnName_"+genName+"?tag=UpgradeprofitMultiplier");
				double genAngelprofitMultiplier = ES2.Load<double>("btnName_"+genName+"?tag=angelMultiplier");
				int genLevel = ES2.Load<int>("btnName_"+genName+"?tag=Level");
				
				double amGenBoost = 0f;
				double addMultiplierBoost = 0f;
				
				// A GameObject named "TimeManager" with a TimeManager component must exist in the
				// scene.
				adMultiplierStatus = GameObject.Find("TimeManager").GetComponent<TimeManager>().adMultiplierStatus;
				if(adMultiplierStatus){
					addMultiplierBoost = 2f;
				}else{
					addMultiplierBoost = 0f;
				}
				// The boost is the unlocked and upgrade multipliers plus 2 while the ad multiplier
				// is on, or 1 when all three are zero. For example, 0, 3 and an active ad give 5.
				if(genUnlokedprofitMultiplier==0f && genUpgradeprofitMultiplier==0f && addMultiplierBoost == 0f){
					amGenBoost = 1f;
				}else{
					amGenBoost = genUnlokedprofitMultiplier+genUpgradeprofitMultiplier+addMultiplierBoost;
				}
				
				setLeftSeconds = timeLeft;
			}else{
				setLeftSeconds = timeLeft - (float)ElapsedTime.TotalSeconds;
			}
		}
		return setLeftSeconds;
	}
	
	
	

	// Update is called once per frame
	void Update () {

	}
	
	void OnApplicationQuit() {
		// Both stamps are saved, so offline seconds and per-scene remaining times are both
		// measured from the quit.
		ES2.Save(DateTime.Now.ToBinary().ToString(), "sysString");
		ES2.Save(DateTime.Now.ToBinary().ToString(), "sysString_"+ActiveScene);
    }
	void OnApplicationPause(bool pauseStatus)
	{
		// Pausing saves the same stamps and clears adplier; resuming sets it back to true.
		if(pauseStatus){
			ES2.Save(DateTime.Now.ToBinary().ToString(), "sysString");
			ES2.Save(DateTime.Now.ToBinary().ToString(), "sysString_"+ActiveScene);
			adplier = false;
			return;
		}
		if(!pauseStatus)
		{
			currentDate = System.DateTime.Now;
			if(!adplier)
			{
				adplier = true;
			}
		}
    }
}

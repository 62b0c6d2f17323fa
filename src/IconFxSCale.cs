/*
 * Pulses this icon to 1.3 scale and back when an arriving coin sends OnAnimate_ followed by this
 * nameIcon. It listens for the plain name and the "_Big" variant only while it is enabled.
 */
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

public class IconFxSCale : MonoBehaviour {
    public string nameIcon;
	void OnEnable(){
		MessageDispatcher.AddListener("OnAnimate_"+nameIcon, OnGotoCoins, true);
		MessageDispatcher.AddListener("OnAnimate_"+nameIcon+"_Big", OnGotoCoins, true);
		
	}
	
	void OnDisable(){
		MessageDispatcher.RemoveListener("OnAnimate_"+nameIcon, OnGotoCoins, true);
		MessageDispatcher.RemoveListener("OnAnimate_"+nameIcon+"_Big", OnGotoCoins, true); 
	}
	
	void OnGotoCoins(IMessage rMessage) 
	{
		// The shrink back to 1 starts only after the 0.2 second grow completes.
		gameObject.transform.DOScale(1.3f, 0.2f).OnComplete(() =>
		{
			gameObject.transform.DOScale(1, 0.2f);
		});
	}
}

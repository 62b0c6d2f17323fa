/*
 * Drops a UI coin to a random local position, then flies it to GotoObj, credits its value through
 * messages and destroys it. After the drop it waits about one second before flying on its own. A
 * tap on any coin broadcasts OnGotoCoins, which every enabled coin hears, so all of them fly at
 * once.
 */
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

public class CoinScript : MonoBehaviour {
    public float Speed = 30;
    public double CashAmout;
    public Transform GotoObj;
    bool IsTapped = false;
    float timeShowup = 1.0f;
    /// <summary>
    /// Set true only when the drop tween on Y finishes; Update counts timeShowup down only while it
    /// is true.
    /// </summary>
    private bool countdownSpawn;
	public string nameIcon;
	public string Orientation;
    void Start()
    {		
        gameObject.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            countdownSpawn = false;
            IsTapped = true;
            // The tapped coin hears this broadcast too, through the listener added in OnEnable, so
            // it flies with the others.
            MessageDispatcher.SendMessage(this, "OnGotoCoins", 0, 0);
        });
		OnDropCoin();
    }
	void OnEnable(){
		MessageDispatcher.AddListener("OnGotoCoins", OnGotoCoinsAll, true);
	}
	
	void OnDisable(){
		
		MessageDispatcher.RemoveListener("OnGotoCoins", OnGotoCoinsAll, true); 
	}
	
	void OnGotoCoinsAll(IMessage rMessage) 
	{
		IsTapped = true;
		countdownSpawn = false;
		OnGotoCoins();
	}

    private void OnGotoCoins()
    {
        // The higher sorting order draws the flying coin above canvases with a lower order.
        gameObject.GetComponent<Canvas>().sortingOrder = 102;
        // The random delay of 0.2 to 0.5 seconds staggers coins that start flying in the same
        // frame.
        gameObject.transform.DOLocalMove(GotoObj.transform.localPosition, 0.5f).SetDelay(Random.Range(0.2f, 0.5f)).OnComplete(() =>
        {
			if(nameIcon == "Cash" || nameIcon == "Cash_Big")
			{
				MessageDispatcher.SendMessage(this, "OnIncrementMoney", CashAmout, 0);
			}
			else if(nameIcon == "RocketFuel" || nameIcon == "RocketFuel_Big")
			{
				MessageDispatcher.SendMessage(this, "OnIncrementGold", CashAmout, 0);
			}
			// IconFxSCale listens for both the plain and the "_Big" names, so a "Cash_Big" coin
			// still pulses the icon named "Cash".
			MessageDispatcher.SendMessage(this, "OnAnimate_" + nameIcon, CashAmout, 0);
            Destroy(gameObject);
        });
    }
    void OnDropCoin()
    {
		// If Orientation is neither value, no drop tween runs and countdownSpawn never turns on,
		// so the coin waits for a tap or a broadcast.
		if(Orientation == "Landscape")
		{
			gameObject.transform.DOLocalMoveX(UnityEngine.Random.Range(-170, 300), 0.3f).SetEase(Ease.OutQuad);
			// Both axes run for 0.3 seconds. Only the Y tween's completion starts the countdown.
			gameObject.transform.DOLocalMoveY(UnityEngine.Random.Range(-100, 240), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				countdownSpawn = true;
			});
		}
		else if(Orientation == "Portrait")
		{
			gameObject.transform.DOLocalMoveX(UnityEngine.Random.Range(-300, 300), 0.3f).SetEase(Ease.OutQuad);
			gameObject.transform.DOLocalMoveY(UnityEngine.Random.Range(-500, 400), 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				countdownSpawn = true;
			});
		}
    }
    void Update()
    {
        if (countdownSpawn == true)
        {
            timeShowup -= Time.deltaTime;
            if (timeShowup < 0)
            {
                OnGotoCoins();
                // Clearing the flag stops the countdown from starting OnGotoCoins again.
                countdownSpawn = false;
            }
        }
    }
}

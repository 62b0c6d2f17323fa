/*
 * Runs a repeating coin bonus that unlocks once enough generators reach level 25. A half-second
 * poll starts the cycle. OnSelectTime waits a random delay and sets a random countdown, Update
 * runs the countdown down, and OnStartRollingCoin shows the bonus and slides the coins in. When
 * the slide completes, the coins are hidden and OnSelectTime is called again. OnBonusCoins pays
 * out when a coin is taken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
public class BonusController : MonoBehaviour {

    public GameObject[] BottomBunos;
    public GeneratorScript[] generators;
	public GameObject[] coinRef;
    public GameObject[] coinObj;
    /// <summary>
    /// Start positions of the two coins, restored before each roll so every slide begins from the
    /// same place.
    /// </summary>
    Vector3[] posCoin;
    public GameObject tmproPrefab;
    public GameObject coinPrefab;
	public double[] randomCoin;
    public float[] timeCoin;
    public float[] delayTimeCoin;
    public float timeMoveCoin;
    public bool startTime;
    public bool checkIfcanServe;
    public float usedTime;
   	void Start () {
        BottomBunos[0].SetActive(false);
        BottomBunos[1].SetActive(false);
        posCoin = new Vector3[2];
        posCoin[0] = coinObj[0].transform.localPosition;
        posCoin[1] = coinObj[1].transform.localPosition;
		startTime = false;
        checkIfcanServe = true;
        StartCoroutine(OnCheckingStatus5Gen());
	}
    IEnumerator OnSelectTime()
    {
        // Random.Range with ints excludes the upper bound, so every index of delayTimeCoin can be
        // picked; each of these arrays needs at least one entry.
        yield return new WaitForSeconds(delayTimeCoin[Random.Range(0,delayTimeCoin.Length)]);
        coinObj[0].transform.localPosition = posCoin[0];
        coinObj[1].transform.localPosition = posCoin[1];
        usedTime = timeCoin[Random.Range(0, timeCoin.Length)];
        startTime = true;
    }
    IEnumerator OnCheckingStatus5Gen()
    {
        while (checkIfcanServe)
        {
            yield return new WaitForSeconds(0.5f);
            var status5 = 0;
            // Counting stops at the first generator below level 25 and must come to at least
            // five; with fewer the bonus never starts.
            for (int i = 0; i < generators.Length; i++)
            {
                if (generators[i].levelItem >= 25)
                {
                    status5++;
                    continue;
                }
                break;
            }
            if (status5 >= 5)
            {
                // Clearing the flag ends this loop, so the cycle is started only once and then
                // keeps itself going through OnDoneRollingCoin.
                checkIfcanServe = false;
                StartCoroutine(OnSelectTime());
            }
            yield return checkIfcanServe;
        }
    }
	void Update()
	{
		if(startTime)
		{
			usedTime -= Time.deltaTime;	
			// The countdown is clamped and stopped before rolling, so the roll fires once per
			// countdown.
			if (usedTime < 0.0f)
			{
                usedTime=0;
                startTime = false;
                OnStartRollingCoin();
			}
		}
	}
    private void OnStartRollingCoin()
    {
        MessageDispatcher.SendMessage(this, "PopButton", 5, 0);
        BottomBunos[0].SetActive(true);
        BottomBunos[1].SetActive(true);
        // Both tweens take timeMoveCoin, so only the second calls OnDoneRollingCoin and
        // OnSelectTime is started once per roll.
        coinObj[0].transform.DOLocalMoveX(coinRef[0].transform.localPosition.x, timeMoveCoin);
        coinObj[1].transform.DOLocalMoveX(coinRef[1].transform.localPosition.x, timeMoveCoin).OnComplete(()=>OnDoneRollingCoin());
    }
    private void OnDoneRollingCoin()
    {
            BottomBunos[0].SetActive(false);
            BottomBunos[1].SetActive(false);
            StartCoroutine(OnSelectTime());
    }
    public void OnBonusCoins(GameObject btnObj)
    {
        MessageDispatcher.SendMessage(this, "PopButton", 6, 0);
		var coinNum = randomCoin[Random.Range(0, randomCoin.Length)];
		// The text is set on the prefab before the copy is made, so the new copy shows the amount
		// picked, e.g. "$50" for a value of 50.
		tmproPrefab.GetComponent<TextMeshPro>().text = "$"+coinNum;
        MessageDispatcher.SendMessage(this, "OnIncrementMoney", coinNum, 0);
         GameObjectUtil.Instantiate(coinPrefab, btnObj.transform.position);
         Instantiate(tmproPrefab).transform.position=btnObj.transform.position;
    }

    	
}

/*
 * Shows up to three reward objects (coin, money, time) one after another, creating each from its
 * prefab on first use and reusing that instance afterwards. Show starts a coroutine that walks the
 * three slots in fixed order, resetting and activating each requested one with a 0.7-second pause
 * after it. Hide deactivates whichever instances have been created so far.
 */
using UnityEngine;
using System.Collections;

public class Reward3DPlayer : MonoBehaviour
{

	public GameObject coinPrefab;
	public GameObject moneyPrefab;
	public GameObject timePrefab;

	private GameObject coinGO;
	private GameObject moneyGO;
	private GameObject timeGO;


	public void Show(bool coin, bool money, bool time)
	{

		StartCoroutine(IE_Show(coin, money, time));

	}


	private IEnumerator IE_Show(bool coin, bool money, bool time)
	{
		// Each slot's instance is created even when that slot is not requested, so all three
		// prefabs need to be assigned before the first Show.
		for (int i = 0; i < 3; i++)
		{
			GameObject g = null;
			bool show = false;
			switch (i)
			{
				case 0:
					if (coinGO == null)
						coinGO = Instantiate(coinPrefab, this.transform);

					g = coinGO;
					show = coin;
					break;

				case 1:
					if (moneyGO == null)
						moneyGO = Instantiate(moneyPrefab, this.transform);

					g = moneyGO;
					show = money;
					break;

				case 2:
					if (timeGO == null)
						timeGO = Instantiate(timePrefab, this.transform);

					g = timeGO;
					show = time;
					break;

			}

			// Position and scale are reset before activation so a reused instance starts from the
			// same place; the pause only follows shown items, so skipped slots cost no time.
			if (show)
			{
				g.transform.localPosition = Vector3.zero;
				g.transform.localScale = Vector3.one;
				g.SetActive(true);

				yield return new WaitForSeconds(0.7f);
			}
		}
	}

	public void Hide()
	{
		if (coinGO != null)
			coinGO.SetActive(false);
		if (moneyGO != null)
			moneyGO.SetActive(false);
		if (timeGO != null)
			timeGO.SetActive(false);
	}

}

/*
 * Game-over window that turns a score into zero to three stars, records them for the current level
 * and opens itself. OnOpen fills in the score, wires the two buttons and reveals the earned stars
 * one by one with a scale pop. OnClose removes the listeners and stops the reveal coroutines.
 * Stars and score are static, so Show must run before the window opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIGameOver : WindowBase {
	public Button okButon;
	public Button noButon;
	public Image[] stars;
	public Sprite[] starSprite;
	public static void Show(int pGameScore, int pMaxScore)
	{
		_score = pGameScore;
		// With a maximum of 100, a score of 49 gives 0 stars, 74 gives 1, 99 gives 2 and 100 gives
		// 3.
		if(pGameScore < (pMaxScore >> 1)) _stars = 0;
		else if(pGameScore < (pMaxScore * 0.75f)) _stars = 1;
		else if(pGameScore < pMaxScore) _stars = 2;
		else _stars = 3;
		Player.SetLevelStars (Player.currenPlayLevelNo, _stars);

		GUIManager.GetWindow<UIGameOver>().Open();
	}

	private static int _stars = 0;
	private static int _score = 0;

	[SerializeField]Text scoreText;
	[SerializeField]Text retryText;

	public override void OnOpen ()
	{
		scoreText.text = "Game Score: "+_score;
		okButon.onClick.AddListener(Remove);
		noButon.onClick.AddListener(Retry);

		StopAllCoroutines ();
		GetComponent<AudioSource>().Play();

		retryText.text = (_stars<1)?"Retry\n(No Stars)":"Complete\nlevel";
		for (int i = 0; i < stars.Length; i++) {
			// Unearned slots show the empty sprite at once; earned slots use the sprite at index+1
			// and stay hidden until their scaler delay ends.
			if(_stars <= i) {
				stars[i].sprite = starSprite[0];
				stars[i].gameObject.SetActive(true);
			} else {
				stars[i].sprite = starSprite[i+1];
				stars[i].gameObject.SetActive(false);
				StartCoroutine(scaler(stars[i].gameObject, i+1));
			}
		}
	}

	void Remove()
	{
		TheField.Remove(5);
		Close ();
	}

	void Retry()
	{
		Close ();
		// Matches retryText: with zero stars the level is retried, otherwise the menu loads.
		if(_stars<1) {
			TheField.Retry();
		} else {
			Player.LoadMenu();
		}
	}

	public override void OnClose ()
	{
		okButon.onClick.RemoveAllListeners ();
		noButon.onClick.RemoveAllListeners ();
		StopAllCoroutines ();
	}

	IEnumerator scaler(GameObject pObj, int pNum) {
		yield return null;
		// The first, second and third stars appear after 0.5, 1.0 and 1.8 seconds.
		yield return new WaitForSeconds(pNum==3?1.8f:0.5f*pNum);
		pObj.gameObject.SetActive(true);
		float scl = 0;
		// Grows to double size at 5 units per second, then shrinks back to 1 at 3 units per
		// second.
		while(scl < 2f) {
			scl += Time.deltaTime*5f;
			pObj.transform.localScale = Vector3.one*scl;
			yield return null;
		}
		scl = 2f;
		pObj.transform.localScale = Vector3.one*scl;

		while(scl > 1f) {
			scl -= Time.deltaTime*3f;
			pObj.transform.localScale = Vector3.one*scl;
			yield return null;
		}
		pObj.transform.localScale = Vector3.one;
	}
}

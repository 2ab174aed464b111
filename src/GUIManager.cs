/*
 * Keeps the running instance in a static field at Awake so that static methods can reach its
 * serialized indicators, experience slider and score-text prefab. Start calls Init, which seeds
 * the experience slider and the ruby and coin indicators from Player's item counts; Reload runs
 * the same Init again. Score spawns floating text on a cell and credits experience, while
 * UpdateResource refreshes one indicator found by item ID. Escape closes any open windows, or
 * otherwise leaves gameplay for the menu or opens the quit window. Static calls made before Awake
 * would find no instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class GUIManager: MonoBehaviour {
	/// <summary>
	/// Raised from OnRectTransformDimensionsChange whenever this object's rect changes size;
	/// subscribers can then read isLandscape.
	/// </summary>
	public static System.Action OnDimentionChangeGlobal;

	static GUIManager instance;


	#region Editable

	[SerializeField] UISoaringText stPrefab;
	[SerializeField] UIItemCountSlider expSlider;
	[SerializeField] ResourceIndicator rubyIndicator;
	[SerializeField] ResourceIndicator coinIndicator;
	[SerializeField] Button settingsButton;

    [SerializeField]
    ResourceIndicatorUE[] indicators;

	#endregion

	#region Actions

	void Awake() {
		instance = this;

		// Caps rendering at 45 frames per second; vSync is switched off because Unity ignores
		// targetFrameRate while vSyncCount is nonzero.
		Application.targetFrameRate = 45;
		QualitySettings.vSyncCount = 0;

		GUIElement<WindowBase>.InitElements(this);
	}

	void Start() {
		Init();
	}


	public static bool isLandscape {
		get {
			return (Screen.width > Screen.height);
		}
	}

	void OnRectTransformDimensionsChange() {
		if (OnDimentionChangeGlobal != null)
			OnDimentionChangeGlobal();
	}

	#endregion

	#region Singletons

    public static ResourceIndicator GetIndicator(int pItemID)
    {
        // Returns the indicator of the first entry whose pItemID matches, or null when none does,
        // a case that UpdateResource checks.
        foreach(ResourceIndicatorUE a in instance.indicators)
        {
            if (a.pItemID == pItemID)
                return a.indicator;
        }

        return null;
    }

	public static void Reload(){
		instance.Init ();
	}

	#endregion

	public void Init(){
		expSlider.Init();

		rubyIndicator.SetTargetValue (Player.ItemCount (Item.rubyID), 1);
		rubyIndicator.ValueTweenProgress();

		coinIndicator.SetTargetValue (Player.ItemCount (Item.coinID), 1);
		coinIndicator.ValueTweenProgress();
	}

	#region Global

	public static void Score(Cell pCell, int pScore){
		UISoaringText textScore = Instantiate (instance.stPrefab.gameObject).GetComponent<UISoaringText>();
		textScore.score = pScore;

		textScore.transform.SetParent (pCell.transform);
		// Shrinks the text to 1/100 of the cell's scale and places it at the cell's local origin.
		textScore.transform.localScale = Vector3.one * 0.01f;
		textScore.transform.localPosition = Vector3.zero;

		// Experience goes both to the player's items and straight onto the slider.
		Player.ItemAdd (Item.expID, pScore, pCell.gameObject);
		instance.expSlider.Value += pScore;
	}

	public static void UpdateResource(int pItemID){
        ResourceIndicator indicator = GetIndicator(pItemID);
        if (indicator != null)
        {
            indicator.AnimationEnd();
            indicator.SetTargetValue(Player.ItemCount(pItemID), 1);
            indicator.ValueTweenProgress();
            indicator.Pulse();
        }
	}
	#endregion

	#region Windows

	public static TWindowBase GetWindow<TWindowBase> ()where TWindowBase: WindowBase{
		return GUIElement<WindowBase>.GetElement<TWindowBase> ();
	}
	public static WindowBase GetWindow (Type _windowType){
		return GUIElement<WindowBase>.GetElement (_windowType);
	}

	public static void CloseAllWindows (bool _forced = false) {
		List<WindowBase> opened_ = GUIElement<WindowBase>.Opened;
		// Walks from the end so that windows leaving the list as they close do not shift the
		// entries not yet visited.
		for (int i = opened_.Count - 1; i >= 0; i--) {
			WindowBase window_ = opened_.Get (i);
			if (window_ != null)
			if (window_.IsOpened) {
				{ window_.CloseAll (); }
			}
		}
	}

	public static bool AnyWindowsOpened (bool _ignorePopups = true, bool _ignoreDrag = false) {

		List<WindowBase> opened_ = GUIElement<WindowBase>.Opened;

		if (opened_ != null)
		if (opened_.Count > 0)
			return true;

		return false;
	}
    #endregion

    #region Style
    public static T FindInChilds<T>() where T : MonoBehaviour
    {
        T[] comps = instance.GetComponentsInChildren<T>(true);
        if (comps != null && comps.Length > 0) return comps[0];
        return null;
    }
    #endregion


    void Update () {
		// Open windows take precedence over leaving gameplay, which takes precedence over the quit
		// window.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (AnyWindowsOpened())
				CloseAllWindows ();
			else if (Player.gameplay)
				Player.LoadMenu ();
			else
				GetWindow<QuitWindow> ().Open ();
		}
	}
} 

/*
 * Vote prompt window. LoadData opens it and stores a callback that runs the vote action and opens
 * the app link. The vote button closes the window with that callback kept, while the close button
 * clears it first. OnClose runs whatever callback remains and removes the button listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIVoteInterface : WindowBase {

	#region Events & Handlers

	event Action onClose;

	#endregion Events & Handlers


	#region Fields

	[SerializeField] Button closeButton;
	[SerializeField] Button voteButton;

	#endregion Fields


	#region Methods

	#region WindowBase Implementation

	public override void OnOpen ()
	{
		closeButton.onClick.AddListener(()=>{
			onClose = null;
			Close();
		});
		voteButton.onClick.AddListener(()=>{
			Close();
		});
	}

	void OnTutorialOpen(WindowBase obj)
	{
		onClose = null;
		Close();
	}

	public override void OnClose()
	{
		onClose.Execute();
		onClose = null;

		closeButton.onClick.RemoveAllListeners();
		voteButton.onClick.RemoveAllListeners();
	}

	#endregion WindowBase Implementation

	public void LoadData(Action Vote)
	{
		Open();

		onClose = () => { 
			Vote();
			NativeTools.OpenURL(BundleManager.AppLink());
		};
	}


	#endregion Methods

	public static void Show(Action Vote){
		GUIManager.GetWindow<UIVoteInterface>().LoadData(Vote);
	}

}

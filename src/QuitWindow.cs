using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to leave the game: one button quits, the other closes the window.
/// </summary>
public class QuitWindow : WindowBase {

	#region Fields

	[SerializeField] Button quitButton;
	[SerializeField] Button stayButton;

	#endregion Fields


	#region WindowBase Implementation

	public override void OnOpen ()
	{
		quitButton.onClick.AddListener(Application.Quit);
		stayButton.onClick.AddListener(Close);
	}

	public override void OnClose ()
	{
		quitButton.onClick.RemoveAllListeners();
		stayButton.onClick.RemoveAllListeners();
	}

	#endregion WindowBase Implementation
}

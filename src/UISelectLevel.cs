/*
 * Level-select card that parses a level's JSON into its preview field. It shows either the earned
 * medals and a play button, or the unmet requirement text. Init must run right after
 * instantiation: OnEnable has already run with no level number, so Init refreshes the display
 * itself. Start then applies the parsed data to the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISelectLevel : MonoBehaviour {
	#region Fields

	[SerializeField] DemoField field;
	[SerializeField] Button saveButton;
	[SerializeField] Button playButton;
	[SerializeField] Image[] stars;
	[SerializeField] Text titleText;
	[SerializeField] Sprite[] medalSprites;
	[SerializeField] Text needText;
	int levelNo;
	JsonObject jo;

	#endregion Fields


	#region Methods

	void Awake()
	{
		saveButton.onClick.AddListener(DoSave);
		playButton.onClick.AddListener(DoPlay);
	}

	void Start() {
		if(jo != null)
			field.Serialized = jo;
	}
	
	public void Init(string pFileName, string pData, int pLevelNo)
	{
		field.fieldset = pFileName;

		jo = JsonObject.FromJson(pData);
		// Destroy takes effect at the end of the frame, so the rest of Init still runs.
		if(jo == null) 
			Destroy(gameObject);


		levelNo = pLevelNo;
		titleText.text = "Field "+pLevelNo;
		name = pLevelNo.ToString();

		OnEnable();
	}

	void OnEnable()
	{
		needText.text = Player.iNeeds(levelNo);
		// Empty requirement text means the level can be played.
		if(string.IsNullOrEmpty(needText.text)) {
			needText.gameObject.SetActive(false);
			playButton.gameObject.SetActive(true);
			stars[0].transform.parent.gameObject.SetActive(true);
			int star = Player.GetLevelStars(levelNo);
			for (int i = 0; i < 3; i++) {
				// With 2 stars, the first two medals use sprites 1 and 2 and the third uses the
				// empty sprite 0.
				if(star > i)
					stars[i].sprite = medalSprites[i+1];
				else
					stars[i].sprite = medalSprites[0];
			}
		} else {
			needText.gameObject.SetActive(true);
			playButton.gameObject.SetActive(false);
			stars[0].transform.parent.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		saveButton.onClick.RemoveAllListeners();
		playButton.onClick.RemoveAllListeners();
	}

	#endregion Methods


	#region Handlers

	void DoSave()
	{
		FieldBase.SaveToFile(field.fieldset, field.Serialized.ToJson());
	}

	void DoPlay()
	{
		Player.LoadLevel(field.fieldset, levelNo);
	}

	#endregion Methods
}

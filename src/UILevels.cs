/*
 * Builds level-select entries by loading consecutively numbered level files from a base folder
 * until one is missing or empty, up to number 99. The pooled layout is then shifted by 200 units
 * for each entry created.
 */
using UnityEngine;

public class UILevels : MonoBehaviour {

	#region Fields

	[SerializeField] string baseFolder;

	[SerializeField] GroupLayoutPool pool;
	
	#endregion Fields


	#region Methods

	void Start ()
	{
		pool.Clear();
		
		int i = 1;
		int c = 0;
		for (; i < 100; i++)
		{
			string loadLevel = baseFolder + i;
			string data = FieldBase.LoadFromFile(loadLevel);

			if(!string.IsNullOrEmpty(data)) {
				UISelectLevel sl = pool.InstantiateElement(true).GetComponent<UISelectLevel>();
				sl.Init(loadLevel, data, i);

				c++;
			} else
				break;
		}

		pool.GetComponent<RectTransform>().anchoredPosition = new Vector2(c * 200, 0);
	}

	void OnEnable()
	{
		CBArcher.ShowImp();
		GetComponent<AudioSource>().Play();
	}

	#endregion Methods
}

/*
 * Keeps the game's item inventory and progress behind static accessors that all go through one
 * scene instance. Item counts are saved as a JSON object keyed by item name under the "data"
 * PlayerPrefs key. They are loaded in Start and written on return to the menu or at game over.
 * Best medals per level are stored under "ls_" plus the level number. Experience gains drive
 * level-ups that reward coins, a level and a ruby, each shown as flying drops through
 * TheField.Drop. LoadLevel and LoadMenu switch between the level list and the playing field.
 */
using System;
using UnityEngine;

[Serializable]
public class needItems
{
	public int levelNeed;
	public int starsNeed;
	
	/// <summary>
	/// Returns the first unmet requirement, checking level before medals; an empty string means the
	/// level is open. Medals are summed over levels 0 to 9 through the cached TotalStars.
	/// </summary>
	public string need
	{
		get
		{
			if (levelNeed > Player.level) return "Need " + levelNeed + " level";
			if (starsNeed > Player.TotalStars(10)) return "Need " + starsNeed + " medals";
			return string.Empty;

		}
	}
}

public class Player : MonoBehaviour
{
    [SerializeField]
    private Item[] items;
    [SerializeField]
    private needItems[] needs;

    private static Player instance;

    /// <summary>
    /// Shortcuts to items at the fixed IDs, set only by the first instance's Awake; items needs at
    /// least five entries because rubyID is 4.
    /// </summary>
    private static Item Experience;
    private static Item Level;
    private static Item Coin;
    private static Item Ruby;
	
	public TheField field;

	public UILevels levels;
	
	public static string playField;
	public static bool gameplay = false;
	
	public static int currenPlayLevelNo;

    void Awake()
    {
        // The first Player becomes the static instance; any later one destroys its own GameObject,
        // and the shortcuts keep pointing at the first instance's items.
        if (instance == null)
        {
            instance = this;
            Experience = items[Item.expID];
            Coin = items[Item.coinID];
            Ruby = items[Item.rubyID];
            Level = items[Item.levID];
        }
        else
        {
            GameObject.Destroy(gameObject);
        }
	}

	void Start()
	{
		Load();
	}

    void Load()
    {
        string data = PlayerPrefs.GetString("data", string.Empty);
        Debug.Log("load " + data);
        // With no saved data, every count keeps its serialized value. Otherwise each count is read
        // by item name, with 0 passed as the fallback. GUIManager.Reload runs in both cases.
        if (!string.IsNullOrEmpty(data))
        {
            JsonObject json = JsonObject.FromJson(data);

            if (json != null)
            {
                foreach (Item i in items)
                {
                    i.count = JSONHelper.Get(json, i.name, 0);
                }
            }
        }
        GUIManager.Reload();
    }

    void Save()
    {
        JsonObject json = new JsonObject();
        foreach (Item i in items)
        {
            json[i.name] = i.count;
        }
        string data = json.ToJson();
        PlayerPrefs.SetString("data", data);
        PlayerPrefs.Save();
        Debug.Log("saved " + data);
    }

    public static event Action<GameObject> LevelUpEvent;

	public static void SetLevelStars(int pLevelNo, int pStars)
	{
		int stars = GetLevelStars(pLevelNo);
        // Only a better result is stored: with 2 stored, a new 1 is ignored and a new 3 overwrites
        // it. The TotalStars cache is not reset here; LoadMenu clears it.
        if (stars < pStars)
        {
            PlayerPrefs.SetInt("ls_" + pLevelNo, pStars);
            PlayerPrefs.Save();
        }
	}
		
	public static int GetLevelStars(int pLevelNo)
	{
		return PlayerPrefs.GetInt("ls_"+pLevelNo, 0);
	}
	
	/// <summary>
	/// Cached medal total; -1 means not yet computed.
	/// </summary>
	private static int _stars = -1;

    public static int level
    {
        get
        {
            return Level.count;
        }
        set
        {
            Level.count = value;
        }
    }

    public static int maxExp
    {
        get
        {
            // Experience needed to pass the current level: at level 3 this is 300.
            return Level.count * 100;
        }
        set { }
    }

    public static int maxLev
    {
        get { return 100; }
        set { }
    }

	public static int TotalStars(int pLevelCount)
	{
		// Once computed, the cached sum is returned whatever pLevelCount is, until LoadMenu resets
		// it to -1.
		if (_stars >= 0) return _stars;
		_stars = 0;
		for (int j=0; j < pLevelCount; j++)
		{
			_stars += GetLevelStars(j);
		}
		return _stars;
	}
	
    public static void ItemAdd(int pID, int pCount, GameObject pObject)
    {
        instance.items[pID].count += pCount;
        // Experience must be strictly greater than maxExp to level up, and there is at most one
        // level-up per call. Example at level 2, where the maximum is 200: 190 plus 30 gives 220,
        // so experience becomes 20, two coins are added with two coin drops, and level becomes 3.
        // Other items, including negative amounts such as ruby costs, show a single drop of that
        // item.
        if (pID == Item.expID)
        {
            if (Experience.count > maxExp)
            {
                Experience.count -= maxExp;
				Coin.count += level; // grant coins equal to level
				for (int j=0; j < level; j++)
				{
					TheField.Drop(Item.coinID, pObject);
				}
                level++;
				BannerRouter.SetEvent(RouterEvent.LEVEL, level.ToString());
                TheField.Drop(Item.levID, pObject);

                Ruby.count += 1;
                TheField.Drop(Item.rubyID, pObject);
				
				if (LevelUpEvent != null) LevelUpEvent(pObject);
            }
        }
        else
        {
            TheField.Drop(pID, pObject);
        }
    }
	
	public static Item ItemGet(int pID)
	{
		return instance.items[pID];
	}

    public static int ItemCount(int pID)
    {
        // Returns 0 when there is no instance, the ID is past the end of items, or the entry is
        // null.
        if (instance != null && instance.items.Length > pID)
        {
            if (instance.items[pID] != null)
            {
                return instance.items[pID].count;
            }
        }
        return 0;
    }
	
	public static string iNeeds(int pLevelNo)
	{
		// Levels beyond the needs array have no requirement.
		if (instance.needs.Length > pLevelNo)
		{
			return instance.needs[pLevelNo].need;
		}
		return string.Empty;
	}

	public static void LoadLevel(string pFileName, int pLevelNo)
	{
		gameplay = true;
		currenPlayLevelNo = pLevelNo;
		instance.levels.gameObject.SetActive(false);
		// fieldset is set before the field is activated, then Show loads the layout from that
		// file.
		instance.field.fieldset = pFileName;
		instance.field.gameObject.SetActive(true); //show
		instance.field.Show(pFileName);
	}


    public static void LoadMenu()
    {
        // Saving first stores the counts; clearing _stars makes the next TotalStars include medals
        // won in play.
        instance.Save();
		_stars = -1;
		gameplay = false;
		instance.field.gameObject.SetActive(false); //hide
		instance.levels.gameObject.SetActive(true);
    }

    public static void GameOver()
    {
        instance.Save();
    }
}

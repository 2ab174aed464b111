using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

/// <summary>
/// A grid of cells made from the cell prefab. A field file is JSON: its width, its height and
/// the [x, y] of each disabled cell.
/// </summary>
public class FieldBase : MonoBehaviour
{
	#region Fields

	public string fieldset;
	public Vector2 fieldSize = new Vector2(4, 4);

	[SerializeField] protected CellBase cellPrefab;

	public CellItem[] ItemsPrefabs;
	public int[] spawnChanses;

	protected int _score;
	protected List<CellBase> cells = new List<CellBase>();
	protected CellBase[,] cells2D = new CellBase[0, 0];

	#endregion Fields


	#region Files

	static string FilePath(string pName)
	{
		return Path.Combine(Application.dataPath, pName + ".json");
	}

	/// <summary>
	/// The text of the field file, or null when there is none.
	/// </summary>
	public static string LoadFromFile(string pName)
	{
		string path = FilePath(pName);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	public static void SaveToFile(string pName, string pData)
	{
		string path = FilePath(pName);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, pData);
	}

	#endregion Files


	#region Methods

	public JsonObject Serialized
	{
		get
		{
			JsonObject json = new JsonObject();
			json["width"] = (int)fieldSize.x;
			json["height"] = (int)fieldSize.y;
			JsonArray disabled = new JsonArray();
			foreach (CellBase c in cells)
			{
				if (!c.isEnabled)
					disabled.Add(new JsonArray(c.X, c.Y));
			}
			json["disabled"] = disabled;
			return json;
		}
		set
		{
			Build(JSONHelper.Get(value, "width", 0), JSONHelper.Get(value, "height", 0));
			JsonArray disabled = value["disabled"] as JsonArray;
			if (disabled != null)
			{
				foreach (JsonNode node in disabled)
				{
					CellBase c = cells2D[(int)node[0], (int)node[1]];
					c.isEnabled = false;
					c.gameObject.SetActive(false);
				}
			}
			OnInit();
		}
	}

	/// <summary>
	/// A field of the inspector's size with every cell enabled.
	/// </summary>
	public void Init()
	{
		Build((int)fieldSize.x, (int)fieldSize.y);
		OnInit();
	}

	/// <summary>
	/// Removes the old cells with their pieces and lays out new ones, row by row from the bottom.
	/// </summary>
	void Build(int pWidth, int pHeight)
	{
		foreach (CellBase c in cells)
			Destroy(c.gameObject);
		cells.Clear();

		fieldSize = new Vector2(pWidth, pHeight);
		cells2D = new CellBase[pWidth, pHeight];
		for (int y = 0; y < pHeight; y++)
		{
			for (int x = 0; x < pWidth; x++)
			{
				CellBase c = Instantiate(cellPrefab);
				c.name = "Cell " + x + "," + y;
				c.transform.SetParent(transform, false);
				c.transform.localPosition = new Vector3(x - (pWidth - 1) / 2f, y - (pHeight - 1) / 2f, 0f);
				c.X = x;
				c.Y = y;
				cells.Add(c);
				cells2D[x, y] = c;
			}
		}
	}

	protected virtual void OnInit()
	{
	}

	/// <summary>
	/// The score that earns three medals on a field of this size.
	/// </summary>
	public static int maxScore(int pWidth, int pHeight)
	{
		return pWidth * pHeight * 6;
	}

	/// <summary>
	/// The idle wave: each enabled cell's piece holder bobs by a sine of time and the cell's place.
	/// </summary>
	public void WaveFunctionUpdate()
	{
		foreach (CellBase cb in cells)
		{
			Cell c = cb as Cell;
			if (c != null && c.isEnabled)
				c.item.localPosition = new Vector3(0f, Mathf.Sin(Time.time * 2f + c.X + c.Y) * 0.05f, 0f);
		}
	}

	#endregion Methods
}

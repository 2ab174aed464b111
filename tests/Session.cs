/*
 * Points the engine's data and save paths at a temporary directory and copies the shipped field
 * files there unless a directory is given. It then fixes the random seed and starts the host Game.
 * These paths and Player's state are static, so tests are kept from running in parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's game on a copy of the field files and its own save, with a known random sequence.
/// </summary>
sealed class Session : IDisposable
{
	public readonly Game Game;
	public readonly string Dir;

	public Session(string pDir = null)
	{
		Dir = pDir ?? Directory.CreateTempSubdirectory("game").FullName;
		Application.dataPath = Path.Combine(Dir, "Data");
		Application.persistentDataPath = Path.Combine(Dir, "save");
		string fields = Path.Combine(Application.dataPath, "fields");
		Directory.CreateDirectory(fields);
		// With a given directory nothing is copied, so a second Session on it sees the earlier
		// save and fields as they were left.
		foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data", "fields")))
			if (pDir == null) File.Copy(f, Path.Combine(fields, Path.GetFileName(f)));
		UnityEngine.Random.InitState(7);
		Player.gameplay = false;
		Game = new Game();
	}

	public string Run(string pCommand) { return Game.Run(pCommand); }

	public TheField Field
	{
		// Reads Game's non-public _field through reflection, so that name must match.
		get { return (TheField)typeof(Game).GetField("_field", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
	}

	public Cell[] Cells { get { return Field.GetComponentsInChildren<Cell>(); } }
	public Cell Cell(int pX, int pY) { return Cells.First(c => c.X == pX && c.Y == pY); }
	public string At(int pX, int pY) { Cell c = Cell(pX, pY); return c.myItem == null ? "." : c.myItem.name; }
	public int Pieces { get { return Cells.Count(c => c.myItem != null); } }

	/// <summary>Replaces the pieces: rows from the top, a letter a piece, '.' none. No bonuses.</summary>
	public void Board(params string[] pRows)
	{
		foreach (CellItem tier in Field.ItemsPrefabs) tier.bonusChance = 0;
		foreach (Cell c in Cells.Where(c => c.myItem != null))
		{
			UnityEngine.Object.Destroy(c.myItem.gameObject);
			c.myItem = null;
		}
		for (int r = 0; r < pRows.Length; r++)
			for (int x = 0; x < pRows[r].Length; x++)
				if (pRows[r][x] != '.') TheField.Spawn(Cell(x, pRows.Length - 1 - r), pRows[r][x].ToString());
		Game.Settle(0.1f);
	}

	public void Dispose() { Game.Dispose(); }
}

/*
 * Each test starts a Session on copied fields and a new save, then sends the host's text commands
 * and checks the screen text they return. The tests cover the menu, play, swipes, game over, the
 * windows, saving fields, rotation and a restart.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>What the start does, through the host's scene and commands.</summary>
public class StartTests
{
	[Fact]
	public void MenuListsTheFieldsWithTheirNeeds()
	{
		using (Session s = new Session())
		{
			string screen = s.Game.Screen();
			// A fresh save starts at level 1 with 5 rubies, and field 2 shows its need where field
			// 1 shows medals and play.
			Assert.Contains("Level 1 | XP 0/100 | Coins 0 | Rubies 5", screen);
			Assert.Contains("Field 1  (no medal)  (no medal)  (no medal)  [play]  [save]", screen);
			Assert.Contains("Field 2  Need 2 level  [save]", screen);
			Assert.Contains("Field 3", screen);
		}
	}

	[Fact]
	public void PlayShowsTheFieldWithItsFirstPieces()
	{
		using (Session s = new Session())
		{
			Assert.Contains("Field 1:", s.Run("play 1"));
			Assert.Equal(5, s.Pieces);
			// The seed puts two of the first pieces, a and a, in the first column.
			Assert.Contains("XP 2/100", s.Run("swipe up"));
			Assert.Equal("b", s.At(0, 3));
			// Field 2 is locked at level 1, so playing it finds no play button and gameplay stays
			// off.
			Assert.Contains("no play button", s.Run("back") + s.Run("play 2"));
			Assert.True(!Player.gameplay);
		}
	}

	[Fact]
	public void SwipeSlidesMergesSpawnsAndScores()
	{
		using (Session s = new Session())
		{
			s.Run("play 1");
			s.Board("....", "a...", "....", "a...");
			string screen = s.Run("swipe up");
			// The two a's in column 0 merge into a b at the top, one new piece spawns, and the
			// merge earns 2 experience.
			Assert.Equal("b", s.At(0, 3));
			Assert.Equal(2, s.Pieces);
			Assert.Contains("XP 2/100", screen);

			// A second swipe while the piece still slides is not taken.
			s.Board("....", "....", "....", "a...");
			// Swipe is called directly, so the second swipe arrives 0.02 into the first slide. Had
			// it been taken, the a would end at column 3.
			MethodInfo swipe = typeof(Game).GetMethod("Swipe", BindingFlags.NonPublic | BindingFlags.Instance);
			swipe.Invoke(s.Game, new object[] { "up" });
			s.Game.Settle(0.02f);
			swipe.Invoke(s.Game, new object[] { "right" });
			s.Game.Settle(4f);
			Assert.Equal("a", s.At(0, 3));
			Assert.Equal(2, s.Pieces);
		}
	}

	[Fact]
	public void LevelUpBringsCoinsARubyAndTheLevel()
	{
		using (Session s = new Session())
		{
			s.Run("play 1");
			s.Board("....", "....", "a...", "a...");
			Player.ItemAdd(Item.expID, 99, null);
			// 99 plus 2 from the merge is 101, which gives level 2 with 1 of 200, one coin and one
			// more ruby.
			Assert.Contains("Level 2 | XP 1/200 | Coins 1 | Rubies 6", s.Run("swipe up"));
		}
	}

	[Fact]
	public void AFullFieldEndsTheGameAndTheWindowsButtonsWork()
	{
		using (Session s = new Session())
		{
			s.Run("play 3");
			s.Board("aba", "bab", "aba");
			// The checkerboard has no equal neighbours, so the swipe ends the game. Remove takes
			// the rubies from 5 to 0 and leaves 6 pieces.
			Assert.Contains("== Game Over ==  Game Score: 0  (no medal)  (no medal)  (no medal)  [remove]", s.Run("swipe up"));
			string screen = s.Run("click remove");
			Assert.Equal(6, s.Pieces);
			Assert.Contains("Rubies 0", screen);
			Assert.DoesNotContain("Game Over", s.Run("swipe up"));

			s.Board("aba", "bab", "aba");
			// With no rubies, only finish and a retry are offered. Finish resumes play with 4
			// pieces and awards no experience.
			Assert.Contains("[finish]  Retry (No Stars)", s.Run("swipe left"));
			int experience = Player.ItemCount(Item.expID);
			Assert.DoesNotContain("Game Over", s.Run("click finish"));
			Assert.Equal(4, s.Pieces);
			Assert.Equal(experience, Player.ItemCount(Item.expID));
			Assert.True(Player.gameplay);
		}
	}

	[Fact]
	public void BackClosesWindowsThenLeavesTheFieldThenAsksToQuit()
	{
		using (Session s = new Session())
		{
			s.Run("play 1");
			s.Run("vote");
			// Back closes an open window before leaving the field, and it asks to quit only from
			// the menu.
			Assert.Contains("Field 1:", s.Run("back"));
			Assert.Contains("Field 2  Need", s.Run("back"));
			Assert.Contains("== Quit ==  Quit the game?  [quit]  [stay]", s.Run("back"));
			Assert.DoesNotContain("== Quit", s.Run("click stay"));
			s.Run("back");
			Assert.Contains("Quit.", s.Run("click quit"));
		}
	}

	[Fact]
	public void SaveWritesTheFieldFileAgain()
	{
		using (Session s = new Session())
		{
			string file = Path.Combine(Application.dataPath, "fields", "2.json");
			string shipped = File.ReadAllText(file);
			// Spaces after commas change the text, so getting the shipped text back shows that
			// save rewrites the file in the shipped layout.
			File.WriteAllText(file, shipped.Replace(",", ", "));
			s.Run("save 2");
			Assert.Equal(shipped, File.ReadAllText(file));
		}
	}

	[Fact]
	public void VoteRunsTheCallbackAndOpensTheStoreOnlyOnVote()
	{
		using (Session s = new Session())
		{
			s.Run("vote");
			string voted = s.Run("click vote");
			Assert.Contains("vote taken", voted);
			Assert.Contains("Opened https://play.google.com/store/apps/details?id=com.example.slidemerge", voted);
			// Closing instead of voting must neither run the callback nor open the store page.
			s.Run("vote");
			string closed = s.Run("click close");
			Assert.DoesNotContain("vote taken", closed);
			Assert.DoesNotContain("Opened", closed);
			Assert.DoesNotContain("== Vote", closed);
		}
	}

	[Fact]
	public void RotateMovesTheBar()
	{
		using (Session s = new Session())
		{
			Assert.Contains("[1280x720 landscape, bar at the left]", s.Run("rotate"));
			Assert.Contains("[720x1280 portrait, bar at the top]", s.Run("rotate"));
		}
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		string dir;
		using (Session s = new Session())
		{
			dir = s.Dir;
			s.Run("play 3");
			s.Board("...", "a..", "a..");
			Player.ItemAdd(Item.expID, 99, null);
			s.Run("swipe up");
			// A score of 60 against a maximum of 54 earns field 3 all three medals, which must
			// survive the restart along with the level.
			UIGameOver.Show(60, 54);
			s.Run("click finish");
		}
		using (Session s = new Session(dir))
		{
			string screen = s.Game.Screen();
			Assert.Contains("Level 2 | XP 1/200 | Coins 1 | Rubies 6", screen);
			Assert.Contains("Field 3  (bronze)  (silver)  (gold)", screen);
			Assert.Contains("Field 2  (no medal)", screen);
		}
	}
}

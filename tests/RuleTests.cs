/*
 * Each test builds its own Session and drives the game through text commands or static calls on
 * Player, GUIManager and the windows. It checks pieces by column and row, with y counted from the
 * bottom.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game's rules for pieces, windows and progress.</summary>
public class RuleTests
{
	[Fact]
	public void OnlyTwoEqualPiecesMergeAndSlidesStopAtPiecesAndDisabledCells()
	{
		using (Session s = new Session())
		{
			s.Run("play 1");
			// In the bottom row "aaa." swiped right, two of the three a's become one b at column 3
			// and the third a stops at column 2. In the row above, a and b differ, so they only
			// slide.
			s.Board("....", "....", "ab..", "aaa.");
			s.Run("swipe right");
			Assert.Equal("b", s.At(3, 0));
			Assert.Equal("a", s.At(2, 0));
			Assert.Equal("b", s.At(3, 1));
			Assert.Equal("a", s.At(2, 1));

			// A lone a at column 2 of field 2's bottom row, swiped left, stops at column 1, not 0.
			Player.LoadLevel("fields/2", 2);
			s.Game.Settle(1f);
			s.Board(".....", ".....", ".....", ".....", "..a..");
			s.Run("swipe left");
			Assert.Equal("a", s.At(1, 0));
		}
	}

	[Fact]
	public void TheScoreTextFadesOut()
	{
		using (Session s = new Session())
		{
			s.Run("play 1");
			GUIManager.Score(s.Cell(0, 0), 5);
			s.Game.Settle(0.75f);
			UnityEngine.UI.Text text = s.Cell(0, 0).GetComponentInChildren<UISoaringText>().GetComponentInChildren<UnityEngine.UI.Text>();
			Assert.Equal("+5", text.text);
			Assert.True(text.color.a < 0.5f);
		}
	}

	[Fact]
	public void MedalsFollowTheScoresShareOfTheMaximumAndOnlyImprove()
	{
		using (Session s = new Session())
		{
			// Each row holds score, maximum and expected medals for levels 20 to 26. Below half
			// gives none, half gives one, three quarters gives two and the full maximum gives
			// three. 50 of 101 is just under half, yet it still expects one.
			int[,] cases = { { 49, 100, 0 }, { 50, 100, 1 }, { 74, 100, 1 }, { 75, 100, 2 }, { 99, 100, 2 }, { 100, 100, 3 }, { 50, 101, 1 } };
			for (int i = 0; i < cases.GetLength(0); i++)
			{
				Player.currenPlayLevelNo = 20 + i;
				UIGameOver.Show(cases[i, 0], cases[i, 1]);
				Assert.Equal(cases[i, 2], Player.GetLevelStars(20 + i));
			}
			// Level 26 keeps its one medal after a zero score, so a worse result never lowers the
			// record.
			UIGameOver.Show(0, 100);
			Assert.Equal(1, Player.GetLevelStars(26));
		}
	}

	[Fact]
	public void ExperiencePastTheMaximumGivesOneLevelWithItsRewards()
	{
		using (Session s = new Session())
		{
			s.Run("play 1");
			Player.level = 3;
			// At level 3, adding 300 leaves the level unchanged. Adding 700 more makes 1000, which
			// gives level 4 with 700 left, and those 700 do not raise a second level.
			Player.ItemAdd(Item.expID, 300, s.Field.gameObject);
			Assert.Equal(3, Player.level);
			Player.ItemAdd(Item.expID, 700, s.Field.gameObject);
			Assert.Equal(4, Player.level);
			Assert.Equal(700, Player.ItemCount(Item.expID));
			Assert.Equal(3, Player.ItemCount(Item.coinID));
			Assert.Equal(6, Player.ItemCount(Item.rubyID));
		}
	}

	[Fact]
	public void NeedsAskForTheLevelFirstThenTheMedals()
	{
		using (Session s = new Session())
		{
			needItems need = new needItems { levelNeed = 2, starsNeed = 1 };
			Assert.Equal("Need 2 level", need.need);
			Player.level = 2;
			Player.LoadMenu();
			Assert.Equal("Need 1 medals", need.need);
			Player.SetLevelStars(1, 1);
			Player.LoadMenu();
			Assert.Equal("", need.need);
		}
	}

	[Fact]
	public void WindowsKeepTheirOpenedListAndCallbacks()
	{
		using (Session s = new Session())
		{
			QuitWindow quit = WindowBase.Open<QuitWindow>();
			UIVoteInterface vote = GUIManager.GetWindow<UIVoteInterface>();
			int opened = 0, closed = 0;
			vote.OnThisOpened += () => opened++;
			vote.OnThisClosed += () => closed++;
			// Opening twice lists the window once, after QuitWindow, and raises OnThisOpened once.
			// Closing twice likewise raises OnThisClosed once.
			vote.Open();
			vote.Open();
			Assert.Equal(new WindowBase[] { quit, vote }, GUIElement<WindowBase>.Opened);
			Assert.Equal(1, opened);
			// Among its siblings, the background must sit directly below the window it serves.
			WindowBackground.Show(true, vote);
			Assert.Equal(vote.transform.GetSiblingIndex() - 1, WindowBackground.instance.transform.GetSiblingIndex());
			vote.Close();
			vote.Close();
			Assert.False(vote.IsOpened);
			Assert.False(vote.gameObject.activeSelf);
			Assert.Equal(1, closed);
			GUIManager.CloseAllWindows();
			Assert.False(GUIManager.AnyWindowsOpened());
		}
	}

	[Fact]
	public void TheMenuStopsAtAMissingFieldAndDropsAnUnreadableOne()
	{
		// Field 1 is not a field and field 3 is missing, so the menu drops 1, shows 2 and stops
		// before 4.
		string dir = Directory.CreateTempSubdirectory("game").FullName;
		string fields = Path.Combine(dir, "Data", "fields");
		Directory.CreateDirectory(fields);
		File.WriteAllText(Path.Combine(fields, "1.json"), "not a field");
		File.WriteAllText(Path.Combine(fields, "2.json"), "{\"width\":2,\"height\":2,\"disabled\":[]}");
		File.WriteAllText(Path.Combine(fields, "4.json"), "{\"width\":2,\"height\":2,\"disabled\":[]}");
		using (Session s = new Session(dir))
		{
			string screen = s.Game.Screen();
			Assert.DoesNotContain("Field 1", screen);
			Assert.Contains("Field 2", screen);
			Assert.DoesNotContain("Field 4", screen);
		}
	}
}

using System;
using System.Linq;
using Xunit;
using static BattleJobTests;

// The skill jobs in the battle from the world map (J11-J13), each run of the game a program of its own as in
// BattleJobTests: a monster's skill by a tap on it (a drag that stays on its pixel), its info by a long press,
// the leader and team skills and the floor's round limit, the bosses' attributes.
[Collection("Game")]
public class SkillJobTests : IDisposable
{
	readonly GameServer.Server server = new GameServer.Server(GameServer.Server.DefaultDataFile, null);

	public SkillJobTests()
	{
		server.Start(0);
	}

	public void Dispose()
	{
		server.Stop();
	}

	BattleJobTests.Game InTheBattle(params string[] before)
	{
		var game = PastTheTutorial(server, GameCollection.NewFolder(), 0);
		game.Type(before);
		game.Type(IntoTheFirstFloor);
		return game;
	}

	// The line of a team member ("member MONSTER_5 @55,612 charged on") or of an enemy ("enemy MONSTER_101 WATER 150/150 @282,730"),
	// by its monster's key: the screen shows the monster's name.
	static string Line(string screen, string start)
	{
		string[] words = start.Split(' ');
		// The screen shows names, so the key is localized. The trailing space keeps MONSTER_10
		// from matching MONSTER_101.
		return screen.Split('\n').FirstOrDefault(l => l.StartsWith(words[0] + " " + Locale.t(words[1]) + " "));
	}

	// An enemy's HP, before its "/max @x,y"
	static int HP(string enemy)
	{
		// From "enemy X WATER 150/150 @282,730" the second word from the end is "150/150", giving
		// 150.
		return int.Parse(enemy.Split(' ').Reverse().ElementAt(1).Split('/')[0]);
	}

	static string At(string line)
	{
		// From "@55,612 charged on" it gives "55 612".
		return line.Split('@')[1].Split(' ')[0].Replace(',', ' ');
	}

	static string TapOn(string line)
	{
		// A drag that starts and ends on the same point counts as a tap.
		return "drag " + At(line) + " " + At(line);
	}

	static void Rounds(BattleJobTests.Game game, int rounds)
	{
		// Each round is one matching drag on the board as shown, then frames for the round to play
		// out.
		for (int i = 0; i < rounds; i++) game.Type(MatchingDrag(Board(game.Screen())), "frames 200");
	}

	static int EnemiesHP(string screen)
	{
		return screen.Split('\n').Where(l => l.StartsWith("enemy ")).Sum(HP);
	}

	static string PlayerHP(string screen)
	{
		// The player's HP is the line ending in "/740", the team's maximum.
		return screen.Split('\n').First(l => l.EndsWith("/740\"")).Trim('"').Split('/')[0];
	}

	// The first floor's first wave: its two enemies as strong as given, with the given attributes.
	void FirstWave(int level, int characteristic101 = 0, int characteristic103 = 0)
	{
		var enemies = server.Data.floors[0].waves[0].enemies;
		enemies[0].level = enemies[1].level = level;
		enemies[0].characteristic = characteristic101;
		enemies[1].characteristic = characteristic103;
	}

	[Fact]
	public void J11_AChargedSkillAsksThenChangesTheBoard_AnUnchargedOneSaysSo_ALongPressShowsItsInfo()
	{
		using (BattleJobTests.Game game = InTheBattle())
		{
			string partner = Line(game.Screen(), "member MONSTER_5");
			string info = game.Type("hold " + At(partner));
			Assert.Contains("\"" + Locale.t("NORMAL_2") + "\"", info);
			Assert.Contains("\"3  /  3\"", info);	// rounds to charge
			Assert.DoesNotContain("Rounds until the skill is charged", game.Screen());	// the release of a long press is no tap

			Rounds(game, 2);
			Assert.DoesNotContain("charged", Line(game.Screen(), "member MONSTER_5"));
			Assert.Contains("\"Rounds until the skill is charged: 1\"", game.Type(TapOn(partner), "screen"));
			game.Type("tap OK");

			Rounds(game, 1);	// the third round with a match charges it
			partner = Line(game.Screen(), "member MONSTER_5");
			Assert.EndsWith("charged", partner);
			string before = game.Type(TapOn(partner), "screen");
			Assert.Contains("button Button1 \"Cancel\"", before);	// skill confirm is on
			string after = game.Type("tap OK", "screen");
			Assert.True(Elements(after, "FIRE") > Elements(before, "FIRE"), after);	// stones turned to fire
			Assert.DoesNotContain("charged", Line(after, "member MONSTER_5"));
		}
	}

	static int Elements(string screen, string element)
	{
		return Board(screen).Sum(row => row.Count(s => s.element == element));
	}

	[Fact]
	public void J11_WithSkillConfirmOffASkillActsAtOnce_AndAnOnOffSkillSwitchesOnAndOff()
	{
		using (BattleJobTests.Game game = InTheBattle("tap Preferences", "tap MENU_22", "tap SkillConfirm", "tap MenuBackButton(Clone)", "tap WorldMap"))
		{
			Rounds(game, 1);	// its skill charges in a round
			string member = Line(game.Screen(), "member MONSTER_102");
			Assert.EndsWith("charged", member);
			string on = game.Type(TapOn(member), "screen");
			Assert.DoesNotContain("Cancel", on);
			Assert.EndsWith(" on", Line(on, "member MONSTER_102"));

			Rounds(game, 1);
			string off = game.Type(TapOn(member), "screen");
			Assert.DoesNotContain(" on", Line(off, "member MONSTER_102"));
		}
	}

	// The screen after some rounds of the same board and team, with the data as the test leaves it; the player is
	// then taken off the server, so that the next run has the same helper (none of another player's).
	string AfterRounds(int rounds)
	{
		using (BattleJobTests.Game game = InTheBattle())
		{
			Rounds(game, rounds);
			string shown = game.Screen();
			server.Users.Clear();
			return shown;
		}
	}

	[Fact]
	public void J12_TheLeaderSkillAndTheTeamSkillRaiseTheDamage()
	{
		server.Data.newUser.teamCards = 4;	// 103 in the team too: the team skill's three
		FirstWave(30);
		int both = EnemiesHP(AfterRounds(2));
		server.Data.monsters.Single(m => m.monsterId == 5).leaderSkill = 0;	// the partner's fire damage x2
		int noLeader = EnemiesHP(AfterRounds(2));
		server.Data.teamSkills.RemoveAll(s => s.skillId == 2);	// the attack of 101, 102 and 103 x1.3
		int neither = EnemiesHP(AfterRounds(2));
		// Each removal lowers the damage, so the enemies keep more HP: both < noLeader < neither.
		Assert.True(both < noLeader && noLeader < neither, both + " " + noLeader + " " + neither);
	}

	[Fact]
	public void J12_TheRoundLimitEndsTheBattle()
	{
		FirstWave(30);
		server.Data.floors[0].limitedTurns = 2;
		using (BattleJobTests.Game game = PastTheTutorial(server, GameCollection.NewFolder(), 0))
		{
			string shown = game.Type(IntoTheFirstFloor.Append("screen").ToArray());
			Assert.Contains("\"RD\"", shown);
			Rounds(game, 1);
			// "RD" followed by "1": one round left.
			Assert.Contains("\"RD\"\n\"1\"", game.Screen());
			Rounds(game, 1);	// the last round: the limit's effect takes the player's HP, and the floor allows no retry
			Assert.Contains(Locale.t("DIALOG_GAMEPLAY_NO_RETRY"), game.Type("frames 300", "screen"));
		}
	}

	[Fact]
	public void J13_APreEmptiveStrikeAndAnElementChange_ALongPressShowsTheBossDescription()
	{
		FirstWave(10, 20, 59);
		using (BattleJobTests.Game game = InTheBattle())
		{
			string start = game.Screen();
			// The enemies struck before any move, so the HP is no longer full.
			Assert.NotEqual("740", PlayerHP(start));
			string boss = Line(start, "enemy MONSTER_101");
			Assert.Contains(Locale.t("BOSS_DESC_20"), game.Type("hold " + At(boss)).Replace('\n', ' '));	// the box breaks it into lines
			Rounds(game, 1);
			Assert.DoesNotContain(" WATER ", Line(game.Screen(), "enemy MONSTER_101"));
		}
	}

	[Fact]
	public void J13_ALoneBossThatAttacksTwiceStrikesTwiceInItsRound()
	{
		FirstWave(60, 12);
		server.Data.floors[0].waves[0].enemies.RemoveAt(1);	// alone, in the middle; 630 a strike: one leaves the team alive, two do not
		using (BattleJobTests.Game game = InTheBattle())
		{
			string shown = game.Screen();
			// Up to four rounds while the team's HP is still full.
			for (int i = 0; i < 4 && shown.Contains("\"740/740\""); i++)
			{
				Rounds(game, 1);
				shown = game.Type("frames 100", "screen");
			}
			Assert.Contains(Locale.t("DIALOG_GAMEPLAY_RETRY"), shown);	// the defeat
		}
	}

	[Fact]
	public void J13_RetributionStrikesBackAShareOfTheDamageTheBossTakes()
	{
		FirstWave(30);
		// The HP after a round with no retribution, the baseline for the same board.
		int hp = int.Parse(PlayerHP(AfterRounds(1)));	// a round: the next drops differ
		FirstWave(30, 0, 17);
		string shown = AfterRounds(1);
		// 1765 is taken as MONSTER_103's full HP at level 30.
		int taken = 1765 - HP(Line(shown, "enemy MONSTER_103"));
		// For example, 1000 damage taken should cost the player 150 HP more, within 1.
		Assert.InRange(hp - int.Parse(PlayerHP(shown)), (int)(taken * 0.15f) - 1, (int)(taken * 0.15f) + 1);
	}
}

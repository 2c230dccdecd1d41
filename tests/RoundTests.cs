/*
 * Tests start real rounds through Play with a level code and target codes. To set up an answer
 * they write TargetController's private fields by reflection, then call CheckResult. Other tests
 * check the gesture unlocks read from the level code, when GameController.SaveLevel stores
 * progress and unlocks the next level, and how SequenceLoader chooses between a saved level file
 * and the bundled one.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules a round rests on: the answer check, unlocks, saving, and the level list.</summary>
public class RoundTests : GameTest {
	/// <summary>
	/// GetField returns null for an unknown name, so a renamed field makes the following SetValue
	/// or GetValue throw.
	/// </summary>
	static FieldInfo Field(string name) {
		return typeof(TargetController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	[Theory]
	[InlineData("Sum", 0, 3, 4, 7)]
	[InlineData("Minus", 0, 3, 8, 5)]
	[InlineData("Minus", 1, 8, 3, 5)]
	[InlineData("Multiply", 1, 3, 4, 12)]
	public void AnswerCombinesTheWheelWithTheReferenceOnTheQuestionSide(string gesture, int questionSide, int reference, int wheel, int answer) {
		// The rows are 3+4=7, wheel 8 minus reference 3 on question side 0, reference 8 minus
		// wheel 3 on side 1, and 3×4=12.
		Play(1111, 0x11000, 0x11000);
		TargetController targets = Find("MainController").GetComponent<TargetController>();
		Field("currentRef").SetValue(targets, reference);
		Field("questionSide").SetValue(targets, questionSide);
		int[] values = (int[])Field("targetValue").GetValue(targets);
		// A wrong answer leaves the meteor's value unchanged after 2 s. The right answer replaces
		// it with -9999 within 1.7 s.
		values[0] = answer + 1;
		CurrentLevel.wheelNum = wheel;
		targets.CheckResult(gesture);
		Run("wait 2");
		Assert.Equal(answer + 1, values[0]);
		values[0] = answer;
		targets.CheckResult(gesture);
		Run("wait 1.7");
		Assert.Equal(-9999, values[0]);
	}

	[Fact]
	public void OneShotThroughEqualMeteorsScoresEachAndLoadsOneWave() {
		Play(1111, 0x21000, 0x11000, 0x11000);
		Run("wait 0.5");
		TargetController targets = Find("MainController").GetComponent<TargetController>();
		int[] values = (int[])Field("targetValue").GetValue(targets);
		GameObject[] meteors = (GameObject[])Field("currentTargetObject").GetValue(targets);
		// The meteors' combined Score is read before the shot, while they still exist.
		float worth = meteors.Sum(meteor => meteor.GetComponent<TargetNum>().Score);
		// Both meteors get the same value, so one CheckResult(20) hits both. The score must land
		// between their total minus 15 and the total, and the unfinished level shows that only one
		// further target code was taken.
		values[0] = values[1] = 20;
		targets.CheckResult(20);
		Run("wait 3");
		Assert.InRange(CurrentLevel.score, worth - 15, worth);
		Assert.False(CurrentLevel.current.HasFinished());
		Assert.Empty(errors);
	}

	[Fact]
	public void LevelCodeDigitsUnlockTheirGestures() {
		// The assertions pair the ones digit 0 of 110 with a locked Plus, the tens and hundreds 1s
		// with Minus and Multiply, and the absent thousands digit with a locked Rotate.
		Play(110, 0x14001);
		Assert.False(KinectGestureController.GetUnlock("PLUS"));
		Assert.True(KinectGestureController.GetUnlock("MINUS"));
		Assert.True(KinectGestureController.GetUnlock("MULTIPLY"));
		Assert.False(KinectGestureController.GetUnlock("ROTATE"));
	}

	[Fact]
	public void ProgressIsSavedOnlyAliveAndAtLeastTheBestAndUnlocksTheNextLevel() {
		Play(1001, 0x11000);
		GameController game = Find("MainController").GetComponent<GameController>();
		CurrentLevel.current = new Level(new int[0], new float[0], 1001, 1, 100, true);
		CurrentLevel.starNum = 2;
		// Neither a dead run (HP 0, score 500) nor a live one scoring 99, below the level's 100,
		// creates the save file.
		CurrentLevel.HP = 0;
		CurrentLevel.score = 500;
		game.SaveLevel();
		CurrentLevel.HP = 3;
		CurrentLevel.score = 99;
		game.SaveLevel();
		Assert.False(File.Exists(SavedFile));

		// A score of 100, equal to the stored one, is enough. The first level records its score
		// and stars, and exactly one further level is unlocked.
		CurrentLevel.score = 100;
		game.SaveLevel();
		Run("wait 0.1");
		Assert.Equal(100, LevelInfo.levels[0].Score);
		Assert.Equal(2, LevelInfo.levels[0].Stars);
		Assert.True(LevelInfo.levels[1].Unlocked);
		Assert.False(LevelInfo.levels[2].Unlocked);

		// Index 8 is the last of the nine bundled levels. Saving there records the score without
		// raising errors, even though no next level exists.
		CurrentLevel.levelNum = 8;
		game.SaveLevel();
		Run("wait 0.1");
		Assert.Equal(100, LevelInfo.levels[8].Score);
		Assert.True(LevelInfo.levels[8].Unlocked);
		Assert.Empty(errors);
	}

	[Fact]
	public void LevelListComesFromTheSavedFileOverTheBundledOne() {
		SequenceLoader loader = new GameObject("Loader").AddComponent<SequenceLoader>();
		// The bundled list has nine levels, and only the first is unlocked. Each code has 1 as its
		// thousands digit, and every level has targets with a matching count of speeds and 1 to 3
		// meteors per target.
		Drain(loader.LoadXML());
		Assert.Equal(9, LevelInfo.levels.Length);
		Assert.True(LevelInfo.levels[0].Unlocked);
		Assert.All(LevelInfo.levels, level => Assert.Equal(1000, level.Code / 1000 * 1000));
		Assert.Equal(new[] { 1001, 1011, 1011, 1011, 1111 }, new[] { 0, 1, 2, 3, 4 }.Select(i => LevelInfo.levels[i].Code));
		for (int i = 1; i < 9; i++)
			Assert.False(LevelInfo.levels[i].Unlocked);
		Assert.All(LevelInfo.levels, level => Assert.True(level.Targets.Length > 0 && level.Speeds.Length == level.Targets.Length));
		Assert.All(LevelInfo.levels, level => Assert.All(level.Targets, code => Assert.InRange(code >> 16, 1, 3)));

		// Once a saved file exists it replaces the bundled list entirely. The target type 1A000 is
		// read as hex, and the speed as 3.
		Directory.CreateDirectory(Path.GetDirectoryName(SavedFile));
		File.WriteAllText(SavedFile, "<Levels><Level index=\"0\" unlocked=\"True\" code=\"1\" stars=\"1\" score=\"5\"><Target type=\"1A000\" speed=\"3\" /></Level></Levels>");
		Drain(loader.LoadXML());
		Assert.Single(LevelInfo.levels);
		Assert.Equal(0x1A000, LevelInfo.levels[0].Targets[0]);
		Assert.Equal(3f, LevelInfo.levels[0].Speeds[0]);
	}
}

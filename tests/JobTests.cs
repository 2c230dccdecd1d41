/*
 * Drives the game through scene loads and Host commands (waits, timed keys, touches, joint
 * positions) and checks the scene, textures, texts and static game state between steps. Tests set
 * static fields such as tutorialType and CurrentLevel.current before the step that reads them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Command = InputController.Command;

/// <summary>One test a job of DESIGN.md, run from the start's scenes and frame loop.</summary>
public class JobTests : GameTest {
	/// <summary>
	/// The constructor's Host.Start alone must reach the title with no logged error.
	/// </summary>
	[Fact]
	public void BootLoadsTheTitle() {
		Assert.Equal("Title", Scene);
		Assert.Empty(errors);
	}

	[Fact]
	public void TitleAlternatesItsPicturesAndPlusFadesIntoTheRotateLesson() {
		// Set to PLUS so that the ROTATE checked last can only come from the title.
		TutorialController.tutorialType = TutorialController.TutorialType.PLUS;
		Run("wait 1.1");
		Assert.Equal("gesture1", Texture("MainController"));
		Run("wait 1");
		Assert.Equal("gesture0", Texture("MainController"));
		// The scene is still Title 2 seconds after the plus touch and tutorial by 3, so the change
		// lands between them.
		Run("touch Plus_Left Plus_Right 0.8", "wait 2");
		Assert.Equal("Title", Scene);
		Run("wait 1");
		Assert.Equal("tutorial", Scene);
		Assert.Equal(TutorialController.TutorialType.ROTATE, TutorialController.tutorialType);
	}

	[Fact]
	public void RotateLessonGoesLeftRightThenPlusToTheMenu() {
		TutorialController.tutorialType = TutorialController.TutorialType.ROTATE;
		Load("tutorial");
		Run("wait 5", "LeftArrow", "wait 0.4");
		Assert.Equal("rotateRightTex0", Texture("TutorialObj"));
		Run("wait 0.8", "RightArrow", "wait 0.4");
		Assert.Equal("selectTex0", Texture("TutorialObj"));
		// The menu comes between 1.8 and 2.1 seconds after the P.
		Run("wait 0.8", "P 0.7", "wait 1.8");
		Assert.Equal("tutorial", Scene);
		Run("wait 0.3");
		Assert.Equal("menu", Scene);
		Assert.Empty(errors);
	}

	[Fact]
	public void OperatorLessonLeadsToTheRoundOnlyWithItsGesture() {
		CurrentLevel.current = new Level(new int[] { 0x11000 }, new float[] { 15 }, 1001, 0, 0, true);
		TutorialController.tutorialType = TutorialController.TutorialType.MULTIPLY;
		Load("tutorial");
		Run("wait 1.5", "P 0.7", "wait 8");
		Assert.Equal("tutorial", Scene);
		Run("I 0.7", "wait 7.6");
		Assert.Equal("MainGame", Scene);
	}

	[Fact]
	public void InstructionPlaysThreeSlideShowsThenThePlusLesson() {
		TutorialController.tutorialType = TutorialController.TutorialType.ROTATE;
		Load("instruction");
		// Counted from the load, the slides change by 0.7, 4.4, 6.4 and 7.7 seconds, and the
		// lesson opens by 9.1.
		Run("wait 0.7");
		Assert.Equal("tex11", Texture("Slide"));
		Run("wait 3.7");
		Assert.Equal("tex21", Texture("Slide"));
		Run("wait 2");
		Assert.Equal("tex31", Texture("Slide"));
		Run("wait 1.3");
		Assert.Equal("tex41", Texture("Slide"));
		Run("wait 1.4");
		Assert.Equal("tutorial", Scene);
		Assert.Equal(TutorialController.TutorialType.PLUS, TutorialController.tutorialType);
	}

	[Fact]
	public void MenuBrowsesTheSavedLevelsAndDivesOnlyIntoAnUnlockedOne() {
		// The bundled list with level 0 at 2 stars and 150 points and level 2 unlocked; the stars
		// and score checked below show that the menu reads this saved copy.
		string list = (Resources.Load("LevelSequence") as TextAsset).text
			.Replace("index=\"0\" unlocked=\"True\" code=\"1001\" stars=\"0\" score=\"0\"", "index=\"0\" unlocked=\"True\" code=\"1001\" stars=\"2\" score=\"150\"")
			.Replace("index=\"2\" unlocked=\"False\"", "index=\"2\" unlocked=\"True\"");
		Directory.CreateDirectory(Path.GetDirectoryName(SavedFile));
		File.WriteAllText(SavedFile, list);
		Load("menu");
		Run("wait 3.5");
		Assert.Equal(9, LevelInfo.levels.Length);
		Assert.Equal(new[] { "EndStar", "EndStar", "EndStarEmpty" }, new[] { "Star0", "Star1", "Star2" }.Select(s => Find(s).renderer.material.name));
		Assert.Equal("150", Text("ScoreTop"));

		// The level shown after one RightArrow is locked, so a full P charge stays in the menu.
		Run("RightArrow", "wait 0.6");
		Assert.Equal(2, CurrentLevel.wheelNum);
		Assert.Equal("level_locked", Texture("Level"));
		Assert.Equal("0", Text("ScoreTop"));
		Run("P 0.7", "wait 4");
		Assert.Equal("menu", Scene);

		Run("RightArrow", "wait 0.6");
		Assert.Equal("level3", Texture("Level"));
		// Held by hand so the bar can be read mid-charge: about half its scale after 0.3 seconds.
		Input.Hold(KeyCode.P, true);
		Run("wait 0.3");
		Assert.True(Find("ChargingBar").renderer.enabled);
		Assert.InRange(Find("ChargingBar").transform.localScale.x, 0.4f, 0.6f);
		Run("wait 0.4");
		Input.Hold(KeyCode.P, false);
		Run("wait 4");
		Assert.Equal("MainGame", Scene);
		Assert.Equal(2, CurrentLevel.levelNum);
		Assert.Same(LevelInfo.levels[2], CurrentLevel.current);
	}

	[Fact]
	public void RoundShootsAMatchingMeteorKeepsAMissAndLosesAHeartToAnArrival() {
		Play(1001, 0x11000, 0x11000);
		Assert.True(KinectGestureController.GetUnlock("PLUS"));
		Assert.False(KinectGestureController.GetUnlock("MINUS"));
		Assert.Equal("?", Text("Ref1"));
		Assert.Equal((int.Parse(Text("Ref0")) + 1).ToString(), Text("Value"));

		// The plus shot scores 50 to 100 on a matching meteor, and the next meteor shows Value one
		// above Ref0 again.
		Run("P 0.7", "wait 3");
		Assert.InRange(CurrentLevel.score, 50, 100);
		Assert.Equal(CurrentLevel.score.ToString(), Text("Score"));
		Assert.Equal((int.Parse(Text("Ref0")) + 1).ToString(), Text("Value"));

		string value = Text("Value");
		// Firing after a turn, at a meteor that doesn't match, shows Ref1 for a second and changes
		// neither Value nor the hearts.
		Run("RightArrow", "P 0.7", "wait 1");
		Assert.Equal("2", Text("Ref1"));
		Run("wait 1");
		Assert.Equal("?", Text("Ref1"));
		Assert.Equal(value, Text("Value"));
		Assert.Equal(5, CurrentLevel.HP);
		Assert.NotEqual("0", Text("Countdown"));

		// Within 13 more seconds the kept meteor arrives, removing a heart and the Value text and
		// showing a hit in the cockpit.
		Run("wait 13");
		Assert.Equal(4, CurrentLevel.HP);
		Assert.Null(Find("HP4"));
		Assert.Null(Find("Value"));
		Assert.Equal("spaceship_cockpit_hit1", Texture("BG"));
		Assert.Empty(errors);
	}

	[Fact]
	public void RoundEndSavesProgressThenReplaysOrGoesBackToTheMenu() {
		Play(1001, 0x11000, 0x11000);
		Run("P 0.7", "wait 3", "Space", "wait 4");
		float score = CurrentLevel.score;
		Assert.True(score > 0);
		Assert.Equal(score.ToString(), Text("EndScore"));
		Assert.Equal("level_completed", Texture("EndScreen"));
		Assert.All(new[] { "EndStar0", "EndStar1", "EndStar2" }, star => Assert.True(Find(star).renderer.enabled));
		Run("wait 1");
		// A second after the end screen, level 0 holds the score as an int with 3 stars, and level
		// 1 is unlocked.
		Assert.Equal((int)score, LevelInfo.levels[0].Score);
		Assert.Equal(3, LevelInfo.levels[0].Stars);
		Assert.True(LevelInfo.levels[1].Unlocked);

		Run("I 0.7");
		Assert.Equal(1f, Find("RetryCharge").transform.localScale.x);
		Run("wait 1");
		Assert.Equal("MainGame", Scene);
		Assert.Equal(0, CurrentLevel.score);

		// A replay ended without a shot leaves level 0's first score in place.
		Run("Space", "wait 5");
		Assert.Equal((int)score, LevelInfo.levels[0].Score);
		Run("P 0.7");
		Assert.Equal(1f, Find("OKCharge").transform.localScale.x);
		Run("wait 1");
		Assert.Equal("menu", Scene);
	}

	[Fact]
	public void KeysTurnChargeFireAndSkip() {
		KinectGestureController.SetUnlockAll(true);
		var fired = Commands();
		Run("LeftArrow", "RightArrow", "O 0.3", "wait 0.4", "KeypadMinus 0.7", "wait 0.4", "I 0.7", "wait 0.4",
			"KeypadMultiply 0.7", "wait 0.4", "KeypadPlus 0.7");
		Assert.Equal(new[] { Command.COMMAND_RIGHT_UP, Command.COMMAND_RIGHT_DOWN, Command.COMMAND_MINUS,
			Command.COMMAND_MULTIPLY, Command.COMMAND_MULTIPLY, Command.COMMAND_PLUS }, fired);

		CurrentLevel.current = new Level(new int[] { 0x11000 }, new float[] { 15 }, 1001, 0, 0, true);
		Load("instruction");
		// Space skips the slides into the plus lesson, and a second Space, with 2 seconds, skips
		// the lesson into the round.
		Run("Space");
		Assert.Equal("tutorial", Scene);
		Assert.Equal(TutorialController.TutorialType.PLUS, TutorialController.tutorialType);
		Run("Space", "wait 2");
		Assert.Equal("MainGame", Scene);
	}

	[Fact]
	public void MinusZoneFiresOnlyWithTheForearmSideways() {
		KinectGestureController.SetUnlockAll(true);
		var fired = Commands();
		// A touch alone fires nothing; after HandLeft is placed, the same touch gives MINUS.
		Run("touch Minus_Left 0.8");
		Assert.Empty(fired);
		Run("joint HandLeft 0.1 1.1 2", "wait 0.1", "touch Minus_Left 0.8");
		Assert.Equal(new[] { Command.COMMAND_MINUS }, fired);
	}

	[Fact]
	public void ZonesRescaleOnceToThePlayersBuild() {
		Transform zones = Find("GestureZones").transform;
		Transform zone = Find("Plus_Left").transform;
		Vector3 zonesPosition = zones.localPosition, position = zone.localPosition, scale = zone.localScale;
		// At hip height 0.5 the zones stay put; at 0.78 every position and scale grows by (1.3 −
		// 0.78) / 0.3 = 0.52 / 0.3 ≈ 1.733.
		Run("joint Hip 0 0.5 2", "wait 0.2");
		Assert.Equal(zonesPosition, zones.localPosition);
		Run("joint Hip 0 0.78 2", "wait 0.2", "wait 0.5");
		float ratio = (1.3f - 0.78f) / 0.3f;
		AssertNear(zonesPosition * ratio, zones.localPosition);
		AssertNear(position * ratio, zone.localPosition);
		AssertNear(scale * ratio, zone.localScale);
	}

	/// <summary>
	/// Compares the length of the difference within 1e-4, since scaled float vectors rarely match
	/// exactly.
	/// </summary>
	static void AssertNear(Vector3 expected, Vector3 actual) {
		Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
	}
}

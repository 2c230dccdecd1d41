/*
 * Tests drive the charger and filter components on the loaded scene's Kinect object, sending
 * charge frames by message, moving skeleton transforms and advancing game time with Run. The
 * charging test shows registrations competing for block slot 0, the held gesture firing its
 * command once charged, and new registrations refused during a cool-down. The locked-gesture test
 * shows a full charge producing no command. The velocity and direction tests move the left hand,
 * then read the filter's results, with a passing direction check showing up as a block in the
 * charger.
 */
using UnityEngine;
using Xunit;
using Command = InputController.Command;

/// <summary>The gesture charger and filter on the title scene's Kinect rig.</summary>
public class KinectTests : GameTest {
	readonly KinectGestureCharger charger;
	readonly KinectGestureFilter filter;

	public KinectTests() {
		charger = Find("Kinect").GetComponent<KinectGestureCharger>();
		filter = Find("Kinect").GetComponent<KinectGestureFilter>();
	}

	/// <summary>
	/// Each frame is one Charge message for the named gesture, so frames counts the charge steps
	/// the charger receives.
	/// </summary>
	void Charge(string gestureName, int frames) {
		for (int i = 0; i < frames; i++)
			charger.SendMessage("Charge", gestureName);
	}

	[Fact]
	public void ChargedBlockCallsTheControllerWhichFiresItsCommandThenRegistrationsCoolDown() {
		KinectGestureController.SetUnlockAll(true);
		var fired = Commands();
		charger.Register(0, 1, "Plus", "PlusEvent", "Plus", 0.09f);
		charger.Register(0, 0, "Multiply", "MultiplyEvent", "Multiply", 0.09f);
		Charge("Multiply", 10);
		// Plus keeps slot 0 over the later Multiply registration: ten Multiply frames fire
		// nothing, five Plus frames fire nothing, and the sixth fires COMMAND_PLUS and empties the
		// slot.
		Charge("Plus", 5);
		Assert.Empty(fired);
		Charge("Plus", 1);
		Assert.Equal(new[] { Command.COMMAND_PLUS }, fired);
		Assert.Null(charger.GetGestureBlock(0));

		// Straight after firing, a registration is refused. Once 0.35 s have passed, registrations
		// take the slot again.
		charger.Register(0, 0, "Plus", "PlusEvent", "Plus", 0.1f);
		Assert.Null(charger.GetGestureBlock(0));
		Run("wait 0.35");
		// With equal second arguments the later registration, Multiply, takes the slot. Removing
		// Plus leaves it in place, and removing Multiply clears the slot.
		charger.Register(0, 1, "Plus", "PlusEvent", "Plus", 0.1f);
		charger.Register(0, 1, "Multiply", "MultiplyEvent", "Multiply", 0.1f);
		Assert.Equal("Multiply", charger.GetGestureBlock(0).gestureName);
		charger.Remove("Plus");
		Assert.NotNull(charger.GetGestureBlock(0));
		charger.Remove("Multiply");
		Assert.Null(charger.GetGestureBlock(0));
	}

	[Fact]
	public void LockedGestureSpendsItsChargeAndSendsNothing() {
		KinectGestureController.SetUnlockAll(false);
		var fired = Commands();
		// Both Multiply zones are held for 0.8 s with all gestures locked: no command arrives, and
		// the Plus registration straight afterwards is refused, as it is after a fired gesture.
		Run("touch Multiply_Left Multiply_Right 0.8");
		Assert.Empty(fired);
		charger.Register(0, 0, "Plus", "PlusEvent", "Plus", 0.6f);
		Assert.Null(charger.GetGestureBlock(0));
	}

	[Fact]
	public void VelocityComesFromTheBufferedFrames() {
		Transform hand = Find("HandLeft").transform;
		// Six frames 0.01 s apart each lift the hand by 0.01. The asserted velocity, 0.02 upward,
		// equals two frames' movement rather than a per-second rate.
		for (int frame = 0; frame < 6; frame++) {
			hand.position += new Vector3(0, 0.01f, 0);
			Run("wait 0.01");
		}
		Assert.True((filter.boneVelocity[0] - new Vector3(0, 0.02f, 0)).magnitude < 1e-5f);
		Assert.True(filter.CheckVelocity("HandLeft", Vector3.up));
		Assert.False(filter.CheckVelocity("HandLeft", Vector3.down));
		// The same upward motion gives false for Knee.
		Assert.False(filter.CheckVelocity("Knee", Vector3.up));
	}

	[Fact]
	public void DirectionCheckCallsBackOnlyWithinTheAngle() {
		// At 30 degrees the forearm is outside the 25-degree limit, so no block is registered. At
		// 20 degrees it is inside, and the MinusCheck callback registers Minus with the argument
		// that was passed in.
		Point(30f);
		Assert.Null(charger.GetGestureBlock(0));
		Point(20f);
		KinectGestureCharger.GestureBlock block = charger.GetGestureBlock(0);
		Assert.Equal("Minus", block.gestureName);
		Assert.Equal("Minus_Left", block.argument);
	}

	/// <summary>The left forearm at that angle above the right-hand direction, then a check within 25 degrees.</summary>
	void Point(float degrees) {
		float angle = degrees * Mathf.Deg2Rad;
		// The hand is placed 0.25 from the elbow along (cos, sin) in the XY plane, so the forearm
		// makes exactly the given angle with Vector3.right.
		Find("HandLeft").transform.position = Find("ElbowLeft").transform.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * 0.25f;
		Run("wait 0.1");
		filter.CheckDirection("ElbowLeft", "HandLeft", Vector3.right, 25f, 0.05f, 0.1f, Find("Kinect"), "MinusCheck", "Minus_Left");
		Run("wait 0.2");
	}
}

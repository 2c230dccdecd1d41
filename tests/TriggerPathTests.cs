/*
 * Tests build gesture paths from bare GameObjects with trigger components, with no scene, and call
 * Update once per simulated frame. Zone contacts arrive either as trigger messages or by setting
 * isIn and isCheck directly. The tests cover the ordered TriggerPath with per-step time limits,
 * SimpleTriggerPath in two-zone and single-zone form, the cool-down of RepeatTriggerPath, the side
 * alternation of DoubleTriggerPath and the eight-zone RotateTriggerPath.
 */
using UnityEngine;
using Xunit;

/// <summary>The gesture paths that turn zone contacts into gestures, a frame at a time.</summary>
public class TriggerPathTests {
	readonly Collider hand = new GameObject("Hand").AddComponent<Collider>();

	static DoubleTrigger Zone() {
		return new GameObject("Zone").AddComponent<DoubleTrigger>();
	}

	/// <summary>
	/// Enter followed by Stay stands for a hand arriving in a zone and remaining there.
	/// </summary>
	void Enter(DoubleTrigger zone) {
		zone.SendMessage("OnTriggerEnter", hand);
		zone.SendMessage("OnTriggerStay", hand);
	}

	[Fact]
	public void SequenceInTimeIsRecognisedAndALateStepResets() {
		TriggerObject[] steps = new TriggerObject[3];
		for (int i = 0; i < 3; i++)
			steps[i] = new TriggerObject { td = new GameObject("Step" + i).AddComponent<TriggerDetect>(), timeLimit = i == 0 ? 1f : 0.2f, order = i };
		TriggerPath path = new TriggerPath { pathArray = steps };
		path.Start();
		path.ActivatePath();

		// Hitting step 1 before step 0 neither completes the path nor puts it on track.
		steps[1].td.CallBackFunc();
		Assert.False(path.Update());
		Assert.False(path.isOnTrack);
		// With steps 0, 1 and 2 hit in order, each followed by an Update, the gesture is reported
		// on the Update after the third hit, not on that hit's own Update.
		for (int i = 0; i < 3; i++) {
			steps[i].td.CallBackFunc();
			Assert.False(path.Update());
		}
		Assert.True(path.Update());

		steps[0].td.CallBackFunc();
		path.Update();
		Assert.True(path.isOnTrack);
		// After step 0 puts the path on track, 13 idle Updates outlast step 1's limit and take it
		// off track, so late hits on steps 1 and 2 complete nothing.
		for (int frame = 0; frame < 13; frame++)
			path.Update();
		Assert.False(path.isOnTrack);
		steps[1].td.CallBackFunc();
		steps[2].td.CallBackFunc();
		Assert.False(path.Update());
		Assert.False(path.Update());
	}

	[Fact]
	public void DoublePathFiresOnceBothZonesAreEnteredAndChargesWhileBothAreIn() {
		DoubleTrigger left = Zone(), right = Zone();
		SimpleTriggerPath path = new SimpleTriggerPath { leftTrigger = left, rightTrigger = right };
		Enter(left);
		Enter(right);
		// Before Activate, entering both zones yields nothing.
		Assert.False(path.Update());
		path.Activate();
		// Once active, the path fires on the Update after the second zone is entered, and charging
		// starts. It does not fire again while both zones stay entered, and leaving one zone stops
		// the charge.
		Enter(left);
		Assert.False(path.Update());
		Assert.False(path.isCharging);
		Enter(right);
		Assert.True(path.Update());
		Assert.True(path.isCharging);
		Assert.False(path.Update());
		left.SendMessage("OnTriggerExit", hand);
		path.Update();
		Assert.False(path.isCharging);
	}

	[Fact]
	public void SinglePathChargesWhileItsZoneIsIn() {
		DoubleTrigger zone = Zone();
		SimpleTriggerPath path = new SimpleTriggerPath { isSingle = true, singleTrigger = zone };
		path.Activate();
		Enter(zone);
		Assert.True(path.Update());
		Assert.True(path.isCharging);
		Assert.False(path.Update());
		zone.SendMessage("OnTriggerExit", hand);
		path.Update();
		Assert.False(path.isCharging);
	}

	[Fact]
	public void RepeatPathFiresAgainOnlyAfterItsCoolDown() {
		DoubleTrigger zone = Zone();
		RepeatTriggerPath path = new RepeatTriggerPath { isSingle = true, singleTrigger = zone, coolDownTime = 0.5f };
		// isIn is set directly, with no messages. Held for 60 frames, the path fires exactly
		// twice: once at the start and once after the 0.5 s cool-down.
		zone.isIn = true;
		int fired = 0;
		for (int frame = 0; frame < 60; frame++)
			if (path.Update())
				fired++;
		Assert.Equal(2, fired);
		// One frame out of the zone lets the path fire at once on return, without waiting for the
		// cool-down.
		zone.isIn = false;
		path.Update();
		zone.isIn = true;
		Assert.True(path.Update());
	}

	[Fact]
	public void AlternatingPathStartsOnTheOtherSideAndEndsAfterAnIntervalWithoutASwitch() {
		DoubleTrigger left = Zone(), right = Zone();
		DoubleTriggerPath path = new DoubleTriggerPath { leftTrigger = left, rightTrigger = right };
		// dt is read once and passed to every Update, so every frame advances by the same step.
		float dt = Time.deltaTime;
		// A first touch on the left doesn't start the path, but the other side does. The path then
		// stays on track while one side is held, including after switching back to the left.
		left.isCheck = true;
		Assert.False(path.Update(dt));
		left.isCheck = false;
		right.isCheck = true;
		Assert.True(path.Update(dt));
		for (int frame = 0; frame < 50; frame++)
			Assert.True(path.Update(dt));
		left.isCheck = true;
		right.isCheck = false;
		for (int frame = 0; frame < 55; frame++)
			Assert.True(path.Update(dt));
		// When no further switch comes, 3 to 6 more Updates return true. The path then leaves the
		// track and clears left.isCheck.
		int more = 0;
		while (path.Update(dt))
			more++;
		Assert.InRange(more, 3, 6);
		Assert.False(path.isOnTrack);
		Assert.False(left.isCheck);
	}

	[Fact]
	public void CircleActivatesAfterFourNeighboursOneWayThenCountsStepsOfTwoOrThree() {
		DoubleTrigger[] zones = new DoubleTrigger[8];
		for (int i = 0; i < 8; i++)
			zones[i] = Zone();
		RotateTriggerPath path = new RotateTriggerPath { triggers = zones };
		// In the sequence 0, 1, 0, 7 the back-step from 1 to 0 breaks the run, so the path stays
		// inactive. The run 0, 7, 6, 5 is four neighbours in one direction and activates it.
		foreach (int i in new[] { 0, 1, 0, 7 }) {
			zones[i].isCheck = true;
			Assert.False(path.Update());
		}
		Assert.False(path.isActive);
		foreach (int i in new[] { 6, 5 }) {
			zones[i].isCheck = true;
			Assert.False(path.Update());
		}
		Assert.True(path.isActive);

		// From 5, zone 3 is a step of two downward, which counts with isRight false. Zone 4 after
		// 3 is a step of one and doesn't count. Zone 6 after 4 is a step of two upward, which
		// counts and sets isRight.
		zones[3].isCheck = true;
		Assert.True(path.Update());
		Assert.False(path.isRight);
		zones[4].isCheck = true;
		Assert.False(path.Update());
		zones[6].isCheck = true;
		Assert.True(path.Update());
		Assert.True(path.isRight);
	}
}

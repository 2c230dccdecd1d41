/*
 * Tests call NumberGenerator.Generate with a packed level code and a wheel number, then check the
 * meteor values against a local copy of the answer rule. As the assertions read the code, its top
 * hex digit is the meteor count and the next digit is the operator mask. Solvable tries every
 * wheel number in a range with each operator in that mask. Other tests reach the private
 * GetNextNum by reflection and walk a Level through its target list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>Meteor values from level codes, and the order a level hands them out in.</summary>
public class NumberGeneratorTests {
	/// <summary>
	/// True when a wheel number in the range and an operator of the code make value with the shown
	/// reference, by the rule TargetController checks answers with.
	/// </summary>
	static bool Solvable(NumberGenerator.TargetInfo info, int value, int operators, int wheelFrom, int wheelTo) {
		// The question is on the side opposite the reference, and for minus that side sets the
		// order. Example: side 1 gives question side 0, so reference 3 with wheel 8 makes 8 - 3 =
		// 5.
		int questionSide = 1 - info.side;
		for (int wheel = wheelFrom; wheel <= wheelTo; wheel++) {
			if ((operators & NumberGenerator.OPERATOR_PLUS) != 0 && info.reference + wheel == value)
				return true;
			if ((operators & NumberGenerator.OPERATOR_MINUS) != 0 && (questionSide == 0 ? wheel - info.reference : info.reference - wheel) == value)
				return true;
			if ((operators & NumberGenerator.OPERATOR_MULTIPLY) != 0 && wheel * info.reference == value)
				return true;
		}
		return false;
	}

	[Theory]
	[InlineData(0x11001, 10)]
	[InlineData(0x12001, 10)]
	[InlineData(0x12011, 10)]
	[InlineData(0x14011, 10)]
	[InlineData(0x17111, 81)]
	[InlineData(0x37001, 9)]
	[InlineData(0x34001, 9)]
	[InlineData(0x37101, 81)]
	public void EveryMeteorIsMadeByAWheelNumberAndTheReferenceWithinTheLimit(int code, int limit) {
		// A fresh empty Level is installed as CurrentLevel.current before any generation.
		CurrentLevel.current = new Level(new int[0], new float[0], 0, 0, 0, true);
		for (int i = 0; i < 300; i++) {
			// Wheel numbers cycle through 1 to 9 over the 300 runs. Solvable then accepts any
			// wheel number from 1 to 9, so each value must be reachable from the reference, not
			// only through the wheel number it was generated with.
			NumberGenerator.TargetInfo info = NumberGenerator.Generate(code, 1 + i % 9);
			Assert.Equal(code >> 16, info.targets.Length);
			foreach (int value in info.targets) {
				Assert.InRange(value, 1, limit);
				Assert.True(Solvable(info, value, (code >> 12) & 0xF, 1, 9), code.ToString("X") + ": " + value + " from " + info.reference);
			}
		}
	}

	[Fact]
	public void ReferenceRangeZeroKeepsThePlayerNumberAtTheWheel() {
		HashSet<int> deltas = new HashSet<int>();
		for (int i = 0; i < 100; i++) {
			// With wheel 7 the single-meteor code must give exactly reference + 7.
			NumberGenerator.TargetInfo one = NumberGenerator.Generate(0x11000, 7);
			Assert.Equal(one.reference + 7, one.targets[0]);
			// Both two-meteor codes must be solvable with wheel 4 alone.
			NumberGenerator.TargetInfo two = NumberGenerator.Generate(0x23000, 4);
			Assert.Equal(2, two.targets.Length);
			Assert.All(two.targets, value => Assert.True(Solvable(two, value, NumberGenerator.OPERATOR_PLUS | NumberGenerator.OPERATOR_MINUS, 4, 4)));
			NumberGenerator.TargetInfo free = NumberGenerator.Generate(0x21100, 4);
			Assert.All(free.targets, value => Assert.True(Solvable(free, value, NumberGenerator.OPERATOR_PLUS | NumberGenerator.OPERATOR_MINUS, 4, 4)));
			// The collected references must be exactly 1 to 9 except 4, the wheel number. None may
			// equal the wheel, and over 100 runs each of the other values must appear.
			deltas.Add(free.reference);
		}
		Assert.Equal(new[] { 1, 2, 3, 5, 6, 7, 8, 9 }, deltas.OrderBy(delta => delta));
	}

	[Fact]
	public void MinusWithNoRoomLeftFallsBackToPlusOrMultiply() {
		for (int i = 0; i < 100; i++) {
			// With wheel 9 the test expects side 0 each time and a value of reference + 9 or
			// reference × 9, never a difference.
			NumberGenerator.TargetInfo info = NumberGenerator.Generate(0x12000, 9);
			Assert.Equal(0, info.side);
			Assert.Contains(info.targets[0], new[] { info.reference + 9, info.reference * 9 });
		}
	}

	[Fact]
	public void NextNumberWrapsIntoOneToNine() {
		// The results show the step being added and the sum wrapped into 1 to 9: 9+2 gives 2, 1-1
		// gives 9, 1-4 gives 6 and 5+0 stays 5.
		MethodInfo next = typeof(NumberGenerator).GetMethod("GetNextNum", BindingFlags.NonPublic | BindingFlags.Static);
		Assert.Equal(2, next.Invoke(null, new object[] { 9, 2 }));
		Assert.Equal(9, next.Invoke(null, new object[] { 1, -1 }));
		Assert.Equal(6, next.Invoke(null, new object[] { 1, -4 }));
		Assert.Equal(5, next.Invoke(null, new object[] { 5, 0 }));
	}

	[Fact]
	public void LevelHandsOutTargetsInOrderUntilItHasFinished() {
		// Targets and speeds are parallel arrays. Each GetTarget returns the next target and sets
		// currentSpeed to the speed at the same index.
		Level level = new Level(new[] { 5, 7 }, new[] { 10f, 8f }, 1001, 0, 0, true);
		Assert.Equal(5, level.GetTarget());
		Assert.Equal(10f, level.currentSpeed);
		Assert.False(level.HasFinished());
		Assert.Equal(7, level.GetTarget());
		Assert.Equal(8f, level.currentSpeed);
		Assert.True(level.HasFinished());
		// Past the end, GetTarget returns 0 and keeps the last speed. Init rewinds to the first
		// target, and an empty Level counts as finished from the start.
		Assert.Equal(0, level.GetTarget());
		Assert.Equal(8f, level.currentSpeed);
		level.Init();
		Assert.False(level.HasFinished());
		Assert.Equal(5, level.GetTarget());
		Assert.True(new Level(new int[0], new float[0], 0, 0, 0, true).HasFinished());
	}
}

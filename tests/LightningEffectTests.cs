/*
 * The tests build a one-bolt scene in code, call Start and then Update with a chosen
 * Time.deltaTime, and read back the LineRenderers left on the effect's object and on its children
 * named "lightning branch" and "lightning branch Glow". Scene fixes every setting the assertions
 * rely on, and each test changes only what it checks. Bolt and Children turn the hierarchy into a
 * list with the main line first, so AssertBolt can compare points, widths and branch starts
 * against what straight steps of 0.5 towards the target predict.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Time.deltaTime is static: every LightningEffect test stays in this one class.
public class LightningEffectTests {
	/// <summary>
	/// With lightningStepRadius 0 the tests expect the main points to lie exactly on the line to
	/// the target, which AssertBolt relies on.
	/// </summary>
	static LightningEffect Scene(Vector3 from, Vector3 to) {
		GameObject lightning = new GameObject();
		lightning.transform.position = from;
		lightning.AddComponent(typeof(LineRenderer));
		LightningEffect effect = (LightningEffect) lightning.AddComponent(typeof(LightningEffect));
		GameObject target = new GameObject();
		target.transform.position = to;
		effect.myTarget = target.transform;
		effect.lightningMaterial = new Material();
		effect.ThreeD = true;
		effect.lightningStepSize = 0.5f;
		effect.lightningStepRadius = 0;
		effect.lightningBranches = 3;
		effect.branchPotential = 1;
		effect.lightningSizeStartMain = 1;
		effect.lightningSizeEndMain = 0.8f;
		effect.lightningSizeStartBranch = 0.4f;
		effect.lightningSizeEndBranch = 0.2f;
		effect.FullBranchIsMain = true;
		effect.GlowRange = 3;
		return effect;
	}

	static void Frame(LightningEffect effect, float deltaTime) {
		Time.deltaTime = deltaTime;
		effect.Update();
	}

	static LineRenderer Line(GameObject obj) {
		return (LineRenderer) obj.GetComponent(typeof(LineRenderer));
	}

	/// <summary>
	/// Matches the exact name, so a line's glow child is found only under the Glow name and never
	/// mixed with branches.
	/// </summary>
	static List<LineRenderer> Children(Transform parent, string name) {
		List<LineRenderer> lines = new List<LineRenderer>();
		for (int i = 0; i < parent.childCount; i++)
			if (parent.GetChild(i).gameObject.name == name)
				lines.Add(Line(parent.GetChild(i).gameObject));
		return lines;
	}

	/// <summary>
	/// Index 0 is the main line on the effect's own object; the branches follow in child order.
	/// </summary>
	static List<LineRenderer> Bolt(LightningEffect effect) {
		List<LineRenderer> lines = Children(effect.transform, "lightning branch");
		lines.Insert(0, Line(effect.gameObject));
		return lines;
	}

	static LineRenderer Glow(LineRenderer line) {
		return Assert.Single(Children(line.transform, "lightning branch Glow"));
	}

	/// <summary>
	/// The 1e-3 tolerance absorbs float rounding in the stepped points.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) {
		return Vector3.Distance(a, b) < 1e-3f;
	}

	// The main line steps lightningStepSize from start towards the target; each branch starts on one of its points.
	static void AssertBolt(LightningEffect effect, Vector3 start, Vector3 target, int count) {
		List<LineRenderer> lines = Bolt(effect);
		LineRenderer main = lines[0];
		// This is the unit direction times the 0.5 step; e.g. from (1,2,3) to (3,6,7) the
		// difference (2,4,4) has length 6, so the step is (1/6,1/3,1/3), and 6 / 0.5 gives the 12
		// points the first test expects.
		Vector3 step = (target - start) * (0.5f / Vector3.Distance(start, target));
		Assert.True(main.enabled);
		Assert.Equal(count, main.positionCount);
		Assert.Equal((1f, 0.8f), (main.startWidth, main.endWidth));
		List<Vector3> mainPoints = new List<Vector3>();
		for (int i = 0; i < count; i++) {
			Assert.True(Near(start + step * i, main.GetPosition(i)), "main point " + i);
			mainPoints.Add(main.GetPosition(i));
		}
		// One main line plus the three lightningBranches set by Scene.
		Assert.Equal(4, lines.Count);
		for (int k = 1; k < lines.Count; k++) {
			Assert.True(lines[k].enabled);
			// A branch passes if its first point matches any main point.
			Assert.Contains(mainPoints, p => Near(p, lines[k].GetPosition(0)));
			Assert.Equal((0.4f, 0.2f), (lines[k].startWidth, lines[k].endWidth));
		}
	}

	[Fact]
	public void ThreeDBoltRunsFromTheObjectTowardsTheTargetWithBranches() {
		LightningEffect effect = Scene(new Vector3(1, 2, 3), new Vector3(3, 6, 7));
		effect.Start();
		// Start creates one child per branch before any Update runs; with Glow off there are no
		// glow children.
		Assert.Equal(3, effect.transform.childCount);
		Frame(effect, 0.02f);
		AssertBolt(effect, new Vector3(1, 2, 3), new Vector3(3, 6, 7), 12);
	}

	[Fact]
	public void TwoDBoltStaysInTheXYPlane() {
		LightningEffect effect = Scene(new Vector3(1, 2, 5), new Vector3(7, 10, -4));
		effect.ThreeD = false;
		effect.Start();
		Frame(effect, 0.02f);
		// In 2D the z values 5 and -4 are dropped, and the xy distance from (1,2) to (7,10) is 10,
		// which gives 20 points.
		AssertBolt(effect, new Vector3(1, 2, 0), new Vector3(7, 10, 0), 20);
		foreach (LineRenderer line in Bolt(effect))
			for (int i = 0; i < line.positionCount; i++)
				Assert.Equal(0, line.GetPosition(i).z);
	}

	[Fact]
	public void GlowFollowsEachLineAndTurnsOffAtRunTime() {
		LightningEffect effect = Scene(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
		effect.Glow = true;
		effect.glowMaterial = new Material();
		effect.Start();
		Frame(effect, 0.02f);
		foreach (LineRenderer line in Bolt(effect)) {
			LineRenderer glow = Glow(line);
			Assert.Same(effect.glowMaterial, glow.material);
			Assert.True(glow.enabled);
			// Glow widths are the line's widths times GlowRange 3, e.g. the main line's 1..0.8
			// becomes 3..2.4.
			Assert.Equal((line.startWidth * 3, line.endWidth * 3), (glow.startWidth, glow.endWidth));
			Assert.Equal(line.positionCount, glow.positionCount);
			for (int i = 0; i < line.positionCount; i++)
				Assert.Equal(line.GetPosition(i), glow.GetPosition(i));
		}

		effect.branchPotential = 0;// no branch points: each line is turned off, and its glow with it
		// Both the 3D and the 2D drawing paths are checked to disable the lines.
		foreach (bool threeD in new[] { true, false }) {
			effect.ThreeD = threeD;
			Frame(effect, 0.02f);
			foreach (LineRenderer line in Bolt(effect))
				Assert.False(line.enabled || Glow(line).enabled);
		}

		// Turning Glow off at run time leaves the glow children in place but disables them on the
		// next frame.
		effect.Glow = false;
		Frame(effect, 0.02f);
		foreach (LineRenderer line in Bolt(effect))
			Assert.False(Glow(line).enabled);
	}

	[Theory]
	[InlineData(false, false)]
	[InlineData(true, true)]
	public void SpreadingBranchesAimAroundTheTargetAndAreShortened(bool fromBranches, bool treed) {
		Vector3 target = new Vector3(20, 0, 0);
		LightningEffect effect = Scene(new Vector3(0, 0, 0), target);
		effect.BranchesSpreading = true;
		effect.SpreadFromBranches = fromBranches;
		effect.TreedBranches = treed;
		effect.BranchSpreadRadius = 2;
		effect.BranchShortening = 0.5f;
		effect.Start();
		Frame(effect, 0.02f);
		List<LineRenderer> lines = Bolt(effect);
		bool offTarget = false;
		for (int k = 1; k < lines.Count; k++) {
			Vector3 start = lines[k].GetPosition(0);
			// The first step is 0.5 long, so doubling it gives a unit aim; along projects the
			// target offset onto it, and miss is the target's perpendicular distance from that aim
			// line.
			Vector3 aim = (lines[k].GetPosition(1) - start) * 2;
			Vector3 toTarget = target - start;
			float along = toTarget.x * aim.x + toTarget.y * aim.y + toTarget.z * aim.z;
			float miss = Vector3.Distance(toTarget, aim * along);
			// With SpreadFromBranches the allowed radius grows with the branch index, e.g. branch
			// 3 may aim up to 6 from the target.
			float radius = fromBranches ? 2 * k : 2;
			float distance = Vector3.Distance(start, target);
			int divisor = treed ? k : 1;
			Assert.True(miss <= radius + 1e-3f, "branch " + k + " misses the target by " + miss);
			// The bounds expect a length that reaches a point within the radius of the target,
			// halved by BranchShortening 0.5, so with 0.5 steps a branch takes about as many
			// points as units of distance; treed branches divide this by their index, the lower
			// bound loses 1 for rounding, and neither bound goes below 3.
			Assert.InRange(lines[k].positionCount, System.Math.Max(3, (int) ((distance - radius) / divisor) - 1), System.Math.Max(3, (distance + radius) / divisor));
			offTarget |= miss > 1e-3f;
		}
		// At least one branch must miss the exact target, which shows the spread actually moves
		// the aim point.
		Assert.True(offTarget);
	}

	[Fact]
	public void TreedTwoDSpreadingStaysFiniteWhenLineZeroIsABranch() {
		LightningEffect effect = Scene(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
		effect.ThreeD = false;
		effect.FullBranchIsMain = false;
		effect.BranchesSpreading = true;
		effect.TreedBranches = true;
		effect.BranchSpreadRadius = 2;
		effect.BranchShortening = 0.7f;
		effect.Start();
		for (int frame = 0; frame < 50; frame++) {
			Frame(effect, 0.02f);
			foreach (LineRenderer line in Bolt(effect)) {
				Assert.InRange(line.positionCount, 3, 100);
				for (int i = 0; i < line.positionCount; i++)
					Assert.True(float.IsFinite(line.GetPosition(i).x) && float.IsFinite(line.GetPosition(i).y));
			}
		}
	}

	[Fact]
	public void AddTargetTurnsTheNextRedrawToTheNewTarget() {
		LightningEffect effect = Scene(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
		effect.Start();
		Frame(effect, 0.02f);
		GameObject newTarget = new GameObject();
		newTarget.transform.position = new Vector3(0, -10, 0);
		effect.AddTarget(newTarget.transform);
		Frame(effect, 0.02f);
		// The redraw after AddTarget aims at (0,-10,0): 10 / 0.5 gives 20 points.
		AssertBolt(effect, new Vector3(0, 0, 0), new Vector3(0, -10, 0), 20);
	}

	[Fact]
	public void NothingIsRedrawnUntilRedrawSpeedHasRunOut() {
		LightningEffect effect = Scene(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
		effect.redrawSpeed = 1;
		effect.Start();
		// The first frame draws towards (10,0,0), so point 1 is (0.5,0,0); the next three frames
		// of 0.25 keep it even though the target moved, and only the fifth frame redraws towards
		// (0,10,0).
		Frame(effect, 0.25f);
		effect.myTarget.position = new Vector3(0, 10, 0);
		for (int frame = 0; frame < 3; frame++) {
			Frame(effect, 0.25f);
			Assert.Equal(new Vector3(0.5f, 0, 0), Line(effect.gameObject).GetPosition(1));
		}
		Frame(effect, 0.25f);
		Assert.Equal(new Vector3(0, 0.5f, 0), Line(effect.gameObject).GetPosition(1));
	}

	[Fact]
	public void NegativeBranchShorteningIsSetToZero() {
		LightningEffect effect = Scene(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
		effect.BranchShortening = -1;
		effect.Start();
		// Start clamps the negative value to 0, and the second check shows Update clamps it again.
		Assert.Equal(0, effect.BranchShortening);
		effect.BranchShortening = -1;
		Frame(effect, 0.02f);
		Assert.Equal(0, effect.BranchShortening);
	}

	[Fact]
	public void NoBranchesStillDrawsTheMainLine() {
		LightningEffect effect = Scene(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
		effect.lightningBranches = 0;
		effect.Start();
		// With no branches Start adds no children, yet the main line is still drawn with its 20
		// points.
		Assert.Equal(0, effect.transform.childCount);
		Frame(effect, 0.02f);
		Assert.True(Line(effect.gameObject).enabled);
		Assert.Equal(20, Line(effect.gameObject).positionCount);
	}
}

// Plays the engine's part: builds the two scenes, calls Start, Update and the triggers, and prints what they drew.
using System.Globalization;
using System.Reflection;
using UnityEngine;

public class Program {

/// <summary>
/// Creates a bare GameObject, which in these stubs already carries its Transform, then names it and
/// places it.
/// </summary>
static GameObject Place(string name, Vector3 position) {
	GameObject obj = new GameObject();
	obj.name = name;
	obj.transform.position = position;
	return obj;
}

/// <summary>
/// Formats with two decimals in the invariant culture, so the decimal separator is a dot whatever
/// the machine's locale, e.g. (10.00, 2.00, 0.00).
/// </summary>
static string Point(Vector3 p) {
	return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z);
}

/// <summary>
/// Walks the transform tree depth first, printing an object's own LineRenderer before its
/// children's, so each line is followed by its child lines such as its glow; every visited object
/// is expected to carry a LineRenderer.
/// </summary>
static void PrintLines(Transform obj) {
	LineRenderer line = (LineRenderer) obj.GetComponent(typeof(LineRenderer));
	string points = "";
	for(int i = 0; i < line.positionCount; i++)
		points += " " + Point(line.GetPosition(i));
	System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: enabled={1} material={2} width={3:0.###}..{4:0.###} points:{5}",
		obj.gameObject.name, line.enabled, line.material ? line.material.name : "none", line.startWidth, line.endWidth, points));
	for(int i = 0; i < obj.childCount; i++)
		PrintLines(obj.GetChild(i));
}

public static int Main(string[] args) {
	GameObject lightning = Place("Lightning", new Vector3(0, 0, 0));
	lightning.AddComponent(typeof(LineRenderer));
	LightningEffect effect = (LightningEffect) lightning.AddComponent(typeof(LightningEffect));
	effect.lightningMaterial = new Material();
	effect.lightningMaterial.name = "Lightning";
	effect.glowMaterial = new Material();
	effect.glowMaterial.name = "Glow";
	effect.redrawSpeed = 0.1f;
	effect.ThreeD = true;
	effect.Glow = true;
	effect.lightningStepSize = 0.5f;
	effect.lightningStepRadius = 0.2f;
	effect.lightningBranches = 3;
	effect.branchPotential = 0.3f;
	effect.lightningSizeStartMain = 0.3f;
	effect.lightningSizeEndMain = 0.1f;
	effect.lightningSizeStartBranch = 0.15f;
	effect.lightningSizeEndBranch = 0.05f;
	effect.BranchSpreadRadius = 1;
	effect.BranchShortening = 0.7f;
	effect.GlowRange = 3;
	// Each argument is name=value for a public primitive field, e.g. lightningBranches=5 or
	// Glow=false, converted to the field's type in the invariant culture; an unknown name, a
	// non-primitive field or text without exactly one '=' ends the program with exit code 1.
	foreach(string arg in args) {//as the inspector would
		string[] pair = arg.Split('=');
		FieldInfo field = pair.Length == 2 ? typeof(LightningEffect).GetField(pair[0]) : null;
		if(field == null || !field.FieldType.IsPrimitive) {
			System.Console.Error.WriteLine("unknown bool, int or float field of LightningEffect: " + arg);
			return 1;
		}
		field.SetValue(effect, System.Convert.ChangeType(pair[1], field.FieldType, CultureInfo.InvariantCulture));
	}
	effect.myTarget = Place("Target A", new Vector3(10, 2, 0)).transform;

	// Start runs once before any Update; a fixed deltaTime of 0.02 over 50 frames simulates one
	// second, and Target B is added halfway, so later redraws aim at it.
	effect.Start();
	Time.deltaTime = 0.02f;
	for(int frame = 0; frame < 50; frame++) {
		if(frame == 25)
			effect.AddTarget(Place("Target B", new Vector3(8, -3, 0)).transform);
		effect.Update();
	}
	PrintLines(lightning.transform);

	GameObject sign = Place("Sign", new Vector3(0, 0, 0));
	sign.AddComponent(typeof(Collider));
	ShowText showText = (ShowText) sign.AddComponent(typeof(ShowText));
	showText.text = Place("Text", new Vector3(0, 0, 0));
	Collider enemy = (Collider) Place("Enemy", new Vector3(0, 0, 0)).AddComponent(typeof(Collider));
	enemy.gameObject.tag = "Enemy";
	Collider player = (Collider) Place("Player", new Vector3(0, 0, 0)).AddComponent(typeof(Collider));
	player.gameObject.tag = "Player";

	// After each trigger call, PrintSign reports whether the text is shown and whether ShowText is
	// still attached to the sign.
	showText.Start();
	PrintSign("Start", showText, sign);
	showText.OnTriggerEnter(enemy);
	PrintSign("Enemy enters", showText, sign);
	showText.OnTriggerEnter(player);
	PrintSign("Player enters", showText, sign);
	showText.OnTriggerExit(player);
	PrintSign("Player leaves", showText, sign);
	return 0;
}

static void PrintSign(string step, ShowText showText, GameObject sign) {
	System.Console.WriteLine(step + ": text shown=" + showText.text.activeSelf + ", ShowText on sign=" + (sign.GetComponent(typeof(ShowText)) != null));
}

}

/*
 * Drives ShowText by calling Start and its trigger methods directly with colliders tagged Enemy or
 * Player, then checks the text object's activeSelf and whether the component is still on the sign.
 */
using UnityEngine;
using Xunit;

public class ShowTextTests {
	static Collider Visitor(string tag) {
		GameObject visitor = new GameObject();
		visitor.tag = tag;
		return (Collider) visitor.AddComponent(typeof(Collider));
	}

	[Fact]
	public void ShowsTheTextWhileThePlayerIsInsideThenLeavesTheSign() {
		GameObject sign = new GameObject();
		sign.AddComponent(typeof(Collider));
		ShowText showText = (ShowText) sign.AddComponent(typeof(ShowText));
		showText.text = new GameObject();
		showText.Start();
		Assert.False(showText.text.activeSelf);

		// An Enemy entering and leaving leaves the text hidden and ShowText attached.
		showText.OnTriggerEnter(Visitor("Enemy"));
		showText.OnTriggerExit(Visitor("Enemy"));
		Assert.False(showText.text.activeSelf);
		Assert.Same(showText, sign.GetComponent(typeof(ShowText)));

		Collider player = Visitor("Player");
		showText.OnTriggerEnter(player);
		Assert.True(showText.text.activeSelf);

		// The player leaving hides the text and removes ShowText; the bool conversion then reports
		// it destroyed.
		showText.OnTriggerExit(player);
		Assert.False(showText.text.activeSelf);
		Assert.Null(sign.GetComponent(typeof(ShowText)));
		Assert.False(showText);
	}
}

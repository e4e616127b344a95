using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class HelperTests : StandInTest
{
	[Fact]
	public void DataRowReadsGiveDefaultsForMissingColumnsAndBadValues()
	{
		var table = new DataTable();
		foreach (var column in new[] { "s", "i", "f", "b" }) table.Columns.Add(column);
		var row = table.Rows.Add("text", "x", "1.5", "On");

		Assert.Equal("text", row.GetDataString("s"));
		// A missing column reads as "" or 0, and "x", which is no number, reads as 0.
		Assert.Equal("", row.GetDataString("none"));
		Assert.Equal(0, row.GetDataInt("i"));
		Assert.Equal(0, row.GetDataInt("none"));
		Assert.Equal(0f, row.GetDataFloat("none"));
		var culture = CultureInfo.CurrentCulture;
		// Under de-DE the decimal separator is a comma, so getting 1.5 from "1.5" shows the float
		// read does not follow the current culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try { Assert.Equal(1.5f, row.GetDataFloat("f")); }
		finally { CultureInfo.CurrentCulture = culture; }
		Assert.True(row.GetDataBool("b"));
		Assert.False(row.GetDataBool("none"));
	}

	[Fact]
	public void ListSelectSettingLinksUnevenRowsAndDropsEmptyOnes()
	{
		var events = new GameObject("events").AddComponent<EventSystem>();
		Selectable New(string name) => new GameObject(name).AddComponent<Button>();
		var top = new List<Selectable> { New("a"), New("b"), New("c") };
		var bottom = new List<Selectable> { New("d"), New("e") };
		var rows = new List<List<Selectable>> { new List<Selectable>(), top, new List<Selectable>(), new List<Selectable>(), bottom };

		// The empty rows are removed from the list in place, and the first selectable becomes the
		// selected object.
		rows.ListSelectSetting();

		Assert.Equal(new[] { top, bottom }, rows);
		Assert.Same(top[0].gameObject, events.currentSelectedGameObject);
		// Nothing sits below top[2] in its column, so down goes to the last of the bottom row. Up
		// from the top row wraps to the bottom row, down from the bottom row wraps to the top, and
		// left and right wrap within a row.
		Assert.Same(bottom[1], top[2].navigation.selectOnDown);
		Assert.Same(bottom[1], top[2].navigation.selectOnUp);
		Assert.Same(top[1], bottom[1].navigation.selectOnDown);
		Assert.Same(top[0], top[2].navigation.selectOnRight);
		Assert.Same(bottom[1], bottom[0].navigation.selectOnLeft);

		var edge = New("edge");
		// With a TopSelectable set, up from the top row goes to it instead of wrapping, and with
		// SideLoop false the row end has no right neighbour.
		rows.ListSelectSetting(new ListExtensions.Param { TopSelectable = edge, SideLoop = false });
		Assert.Same(edge, top[1].navigation.selectOnUp);
		Assert.Null(top[2].navigation.selectOnRight);

		var objects = new List<GameObject> { top[0].gameObject, bottom[0].gameObject };
		objects.AllSetActive(false);
		Assert.False(bottom[0].gameObject.activeSelf);
		Assert.Contains(objects.GetRandom(), objects);
	}

	[Fact]
	public void StickChecksTakeTheDirectionWithinTheAngleOutsideTheDeadZone()
	{
		Assert.True(new Vector2(0.1f, 1).UpCheck());
		Assert.True(new Vector2(1, -0.2f).RightCheck());
		Assert.True(new Vector2(0, -1).DownCheck());
		Assert.True(new Vector2(-1, 0.3f).LeftCheck());
		Assert.True(new Vector2(-1, -0.3f).LeftCheck());
		Assert.False(new Vector2(1, 1).UpCheck());
		// (1, 1) lies 45° off up, outside its angle, and (0.05, 0.09) is about 0.1 long, too short
		// to count as a direction.
		Assert.False(new Vector2(0.05f, 0.09f).UpCheck());
		Assert.Equal(90f, new Vector2(0, 1).ToAngle());
	}

	[Fact]
	public void GameObjectHelpersReachEveryChild()
	{
		var root = new GameObject("root");
		GameObject Child(string name, GameObject parent)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			return child;
		}
		var arm = Child("arm", root);
		var hand = Child("hand", arm);
		var leg = Child("leg", root);
		var foot = Child("foot", leg);
		// leg is inactive, so foot is found only when the search takes in inactive objects.
		leg.SetActive(false);

		Assert.Same(hand, root.FindDeep("hand"));
		Assert.Null(root.FindDeep("foot"));
		Assert.Same(foot, root.FindDeep("foot", true));
		// The matches are the names that contain "a", depth first; leg and foot don't contain one.
		Assert.Equal(new[] { arm, hand }, root.FindDeep_IndexOf("a", true));
		// Only direct children are returned.
		Assert.Equal(new[] { arm.transform, leg.transform }, root.GetChildren());
		// SetLayer_DeepAll reaches the inactive foot, and SetLayerChildrens reaches the grandchild
		// hand.
		root.SetLayer_DeepAll(5);
		Assert.Equal(5, foot.layer);
		root.SetLayerChildrens(3);
		Assert.Equal(3, hand.layer);

		// Destruction waits for the end of the frame, so arm is alive until Step, which then
		// destroys every child together with its descendants.
		root.DestroyChildObject();
		Assert.True(arm);
		StandIn.Step();
		Assert.Equal(0, root.transform.childCount);
		Assert.False(arm || leg || hand || foot);
	}

	[Fact]
	public void StringHelpersSplitOnTheWholeSeparatorAndSwapPathRoots()
	{
		// The separator is matched whole, so four colons give two splits with an empty piece
		// between them.
		Assert.Equal(new[] { "a", "", "b" }, "a::::b".StrSplit("::"));
		string absolute = Application.dataPath + "/MyAssets/a.png";
		// A backslashed absolute path becomes a forward-slash path under Assets, and the reverse
		// conversion gives backslashes.
		Assert.Equal("Assets/MyAssets/a.png", absolute.Replace('/', '\\').AbsoluteToAssetsPath());
		Assert.Equal(absolute.Replace('/', '\\'), "Assets/MyAssets/a.png".AssetsToAbsolutePath());
	}

	[Fact]
	public void NowAnimeNameReadsTheLayersCurrentClip()
	{
		var animator = new GameObject("body").AddComponent<Animator>();
		// Before any Play the layer has no current clip, and the read throws.
		Assert.Throws<IndexOutOfRangeException>(() => animator.NowAnimeName());

		animator.Play("Run", 0);
		Assert.Equal("Run", animator.NowAnimeName());
	}

	[Fact]
	public void RaycastAndDrawHitsBoxesOnTheMaskedLayersWithinReach()
	{
		var wall = new GameObject("wall") { layer = 8 };
		wall.transform.position = new Vector3(5, 0, 0);
		var box = wall.AddComponent<BoxCollider2D>();
		var shooter = new GameObject("shooter");

		// The ray starts 0.4 above the shooter at the origin and runs along +x. It meets the box
		// centred at 5 on its near face, 0.5 from the centre, at (4.5, 0.4), even though the
		// direction is 2 long.
		var hit = shooter.RaycastAndDraw(0, 0.4f, new Vector2(2, 0), 10, 1 << 8);
		Assert.Same(box, hit.collider);
		Assert.Equal(new Vector2(4.5f, 0.4f), hit.point);

		// A reach of 4 stops short of 4.5 and still prints the DrawRay line. Layer 9 masks the
		// wall out, and a start 0.6 up passes over the box's half-height of 0.5.
		Assert.Contains("DrawRay", Printed(() => Assert.False(shooter.RaycastAndDraw(0, 0, new Vector2(1, 0), 4, 1 << 8).collider)));
		Assert.False(shooter.RaycastAndDraw(0, 0, new Vector2(1, 0), 10, 1 << 9).collider);
		Assert.False(shooter.RaycastAndDraw(0, 0.6f, new Vector2(1, 0), 10, 1 << 8).collider);
	}

	[Fact]
	public void FadeRangeWritesTheMaterialAndRedrawsTheMask()
	{
		var fade = new GameObject("fade").AddComponent<FadeUI>();
		var material = new Material(Shader.Find("UI/Cutout"));
		// mat, rt and texture are private, so reflection sets them before Range is used.
		foreach (var (field, value) in new (string, object)[] { ("mat", material), ("rt", new RenderTexture(4, 4, 0)), ("texture", new RenderTexture(4, 4, 0)) })
			typeof(FadeUI).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fade, value);

		((IFade)fade).Range = 0.3f;

		// Setting Range through IFade writes _Range on the material, reads back the same value and
		// enables the Mask.
		Assert.Equal(0.3f, material.GetFloat("_Range"));
		Assert.Equal(0.3f, fade.Range);
		Assert.True(fade.GetComponent<Mask>().enabled);
	}
}

// Plays Unity's part for the Main scene: builds the objects and inspector values its scene file
// holds, delivers clicks and slider moves as Unity's input would, and tells what the scene shows.
// The trial edition is always loaded; nothing here turns the trial off.
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using Dranonor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class MainScene
{
	public const int MovieCount = 3;

	/// <summary>The scene's objects, in the scene file's order. Start runs on the first frame.</summary>
	public static MainSceneBase Load()
	{
		new GameObject("AudioManager").AddComponent<N_AudioManager>();

		var scene = new GameObject("MainScene").AddComponent<MainSceneBase>();
		scene._体験版モード = true;
		scene._クリック禁止UI = NewButton("overlay");
		scene.link1Btn = NewButton("link1");
		scene.link2Btn = NewButton("link2");
		scene.link1BtnURL = "https://example.com/link1";
		scene.link2BtnURL = "https://example.com/link2";
		scene.uiButtons = new List<UIButton>();
		scene.videoPlayers = new List<VideoPlayer>();
		for (int i = 1; i <= MovieCount; i++)
		{
			var uiButton = NewButton("movie" + i).gameObject.AddComponent<UIButton>();
			uiButton.Button = uiButton.GetComponent<Button>();
			uiButton.TextLabel = new GameObject("label").AddComponent<Text>();
			uiButton.TextLabel.text = "Movie " + i;
			uiButton.TextLabel.transform.SetParent(uiButton.transform);
			scene.uiButtons.Add(uiButton);

			var videoPlayer = new GameObject("player" + i).AddComponent<VideoPlayer>();
			videoPlayer.isLooping = true;
			scene.videoPlayers.Add(videoPlayer);
		}
		scene.playBtnImg = Resources.Load<Sprite>("UI/PlayBtn");
		scene.playBtnTextColor = Color.white;
		scene.offBtnImg = Resources.Load<Sprite>("UI/OffBtn");
		scene.offBtnTextColor = new Color(0.5f, 0.5f, 0.5f);
		scene.bgmSlider = NewSlider("bgm");
		scene.seSlider = NewSlider("se");
		scene.playAudioClip = Resources.Load<AudioClip>("Audio/BGM/MainBgm");
		return scene;
	}

	static Button NewButton(string name)
	{
		var gameObject = new GameObject(name);
		var button = gameObject.AddComponent<Button>();
		button.image = gameObject.AddComponent<Image>();
		return button;
	}

	static Slider NewSlider(string name)
	{
		var slider = new GameObject(name).AddComponent<Slider>();
		slider.maxValue = 100;
		return slider;
	}

	static IEnumerable<Button> Buttons(MainSceneBase scene) =>
		new[] { scene._クリック禁止UI, scene.link1Btn, scene.link2Btn }.Concat(scene.uiButtons.Select(b => b.Button));

	static bool OverlayUp(MainSceneBase scene) => scene._クリック禁止UI.gameObject.activeInHierarchy;

	/// <summary>False when no button has that name. While the overlay is up it takes the click.</summary>
	public static bool Click(MainSceneBase scene, string name)
	{
		var button = Buttons(scene).FirstOrDefault(b => b.name == name);
		if (button == null) return false;

		(OverlayUp(scene) ? scene._クリック禁止UI : button).onClick.Invoke();
		return true;
	}

	/// <summary>False when no slider has that name. While the overlay is up the press lands on it.</summary>
	public static bool MoveSlider(MainSceneBase scene, string name, float value)
	{
		var slider = new[] { scene.bgmSlider, scene.seSlider }.FirstOrDefault(s => s.name == name);
		if (slider == null) return false;

		if (OverlayUp(scene)) scene._クリック禁止UI.onClick.Invoke();
		else slider.value = value;
		return true;
	}

	public static AudioSource Bgm() =>
		N_AudioManager.Instance.gameObject.FindDeep("BgmManager").GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.clip != null);

	public static string Describe(MainSceneBase scene)
	{
		var player = scene.videoPlayers.First(p => p.gameObject.activeSelf);
		var bgm = Bgm();
		return $"movie: {player.name} visible, clip {player.clip?.name}, time {player.time:F2}, {(player.isPlaying ? "playing" : "stopped")}\n"
			+ "buttons: " + string.Join(" ", scene.uiButtons.Select(b => $"{b.name}={(b.Button.image.sprite == scene.playBtnImg ? "play" : "off")}"))
			+ $"\nsliders: bgm={scene.bgmSlider.value:F0} se={scene.seSlider.value:F0} (movie sound {player.GetDirectAudioVolume(0):F2})\n"
			+ (bgm == null ? "bgm: none" : $"bgm: {bgm.clip.name} volume {bgm.volume:F2} {(bgm.isPlaying ? "playing" : "stopped")} at {bgm.time:F2}")
			+ $"\noverlay: {(OverlayUp(scene) ? "up" : "down")}";
	}
}

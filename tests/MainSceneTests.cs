/*
 * Loads the Main scene through MainScene and checks what the player gets: the shown video, button
 * looks, slider positions, BGM and video volumes, saved settings and the pages that clicks open.
 * Start sets the trial flag before the first Step, the frame in which the scene's Start runs.
 */
using System.IO;
using System.Linq;
using Dranonor;
using UnityEngine;
using Xunit;

/// <summary>The Main scene as the player loads it; the trial is turned off only by the tests' own call.</summary>
public class MainSceneTests : StandInTest
{
	static MainSceneBase Start(bool trial)
	{
		var scene = MainScene.Load();
		scene._体験版モード = trial;
		StandIn.Step();
		return scene;
	}

	/// <summary>
	/// Lists the clip names of the players whose objects are active, joined in player order.
	/// </summary>
	static string Visible(MainSceneBase scene) => string.Join(",", scene.videoPlayers.Where(p => p.gameObject.activeSelf).Select(p => p.clip.name));

	[Fact]
	public void SceneStartPlaysMovie1AndTheBgmWithTheSavedVolumes()
	{
		// Slider values are the saved volumes times 100, and every video player takes the SE
		// volume as its direct audio volume.
		N_Save.SaveData("audiosave", new AudioSave { masterVolume = 1, bgmVolume = 0.4f, seVolume = 0.6f }, true);

		var scene = Start(true);

		Assert.Equal("Movie_1", Visible(scene));
		Assert.True(scene.videoPlayers[0].isPlaying);
		Assert.Same(scene.playBtnImg, scene.uiButtons[0].Button.image.sprite);
		Assert.Equal(scene.playBtnTextColor, scene.uiButtons[0].TextLabel.color);
		Assert.Same(scene.offBtnImg, scene.uiButtons[1].Button.image.sprite);
		Assert.Equal(40f, scene.bgmSlider.value, 3);
		Assert.Equal(60f, scene.seSlider.value, 3);
		Assert.All(scene.videoPlayers, p => Assert.Equal(0.6f, p.GetDirectAudioVolume(0)));
		var bgm = MainScene.Bgm();
		Assert.Equal("MainBgm", bgm.clip.name);
		Assert.True(bgm.isPlaying);
		Assert.Equal(0.4f, bgm.volume);
	}

	[Fact]
	public void TrialOverlayTakesEveryClickAndOpensLink2()
	{
		var scene = Start(true);

		string printed = Printed(() =>
		{
			MainScene.Click(scene, "movie2");
			MainScene.MoveSlider(scene, "bgm", 10);
		});

		// In trial mode both the movie click and the slider move open link2 instead, so link2
		// prints twice, the movie doesn't change and the slider stays at the default 70.
		Assert.Equal(2, printed.Split("OpenURL https://example.com/link2").Length - 1);
		Assert.Equal("Movie_1", Visible(scene));
		Assert.Equal(70f, scene.bgmSlider.value, 3);
	}

	[Fact]
	public void MovieButtonSwitchesTheMovieAndTheButtonLooks()
	{
		var scene = Start(false);

		MainScene.Click(scene, "movie2");

		Assert.Equal("Movie_2", Visible(scene));
		// The switched-to movie starts at movie余裕時間, not at 0.
		Assert.Equal(scene.movie余裕時間, scene.videoPlayers[1].time);
		Assert.Same(scene.offBtnImg, scene.uiButtons[0].Button.image.sprite);
		Assert.Same(scene.playBtnImg, scene.uiButtons[1].Button.image.sprite);
		Assert.Equal(scene.playBtnTextColor, scene.uiButtons[1].TextLabel.color);
	}

	[Fact]
	public void LinkButtonsOpenTheirUrls()
	{
		var scene = Start(false);

		Assert.Equal("OpenURL https://example.com/link1", Printed(() => MainScene.Click(scene, "link1")).Trim());
		Assert.Equal("OpenURL https://example.com/link2", Printed(() => MainScene.Click(scene, "link2")).Trim());
	}

	[Fact]
	public void SliderMovesSetTheVolumesAndAreSaved()
	{
		var scene = Start(false);

		MainScene.MoveSlider(scene, "bgm", 50);
		MainScene.MoveSlider(scene, "se", 20);

		Assert.Equal(0.5f, N_AudioManager.Instance.BGMVolume);
		// The output is master 0.7 × BGM 0.5 = 0.35.
		Assert.Equal(0.35f, MainScene.Bgm().volume, 5);
		Assert.All(scene.videoPlayers, p => Assert.Equal(0.2f, p.GetDirectAudioVolume(0)));
		var saved = N_Save.LoadData<AudioSave>("audiosave", true);
		Assert.Equal((0.5f, 0.2f), (saved.bgmVolume, saved.seVolume));
	}

	[Fact]
	public void MovieEndBringsItsEndClipWhereOneExists()
	{
		var scene = Start(false);

		// 160 frames are about 2.7 s, by which movie 1 has ended and its end clip shows. Movie 3
		// has no end clip, so after 300 frames it is still shown and playing.
		Frames(160);
		Assert.Equal("Movie_End_1", Visible(scene));

		MainScene.Click(scene, "movie3");
		Frames(300);
		Assert.Equal("Movie_3", Visible(scene));
		Assert.True(scene.videoPlayers[2].isPlaying);
	}
}

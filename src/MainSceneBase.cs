/*
 * Controller for the "Main" scene. In() starts a PhaseManager on a MainPhase, wires the link
 * buttons and the trial-mode blocker, and loads a main and an end video for each active tab
 * button. It also binds the BGM and SE sliders to the audio manager, starts the BGM and launches
 * PhaseUpdate. PlayVideo shows one player and highlights its button. VideoEndAction swaps in the
 * end clip of the video recorded in m_playVideoNo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Doozy.Engine.UI;
using UnityEngine.UI;
using UnityEngine.Video;
using Dranonor;
using Script.Main.Phase;

public class MainSceneBase : SceneBase<MainSceneBase.Param>
{
	public class Param : SceneParam
	{
		public override string SceneName => "Main";
	}

	/// <summary>
	/// When true, the click-blocking button is shown and any click on it opens link2BtnURL.
	/// </summary>
	public bool _体験版モード;
	public Button _クリック禁止UI;

	public Button link1Btn, link2Btn;
	public string link1BtnURL, link2BtnURL;

	public List<VideoPlayer> videoPlayers;
	/// <summary>
	/// Index of the video last started by PlayVideo; VideoEndAction reads it.
	/// </summary>
	int m_playVideoNo;

	public Sprite playBtnImg;
	public Color playBtnTextColor;
	public Sprite offBtnImg;
	public Color offBtnTextColor;
	public List<UIButton> uiButtons;

	/// <summary>
	/// Both lists stay index-aligned with uiButtons and videoPlayers, and hold null for inactive
	/// buttons.
	/// </summary>
	List<VideoClip> m_videoClips;
	List<VideoClip> m_videoEndClips;
	/// <summary>
	/// Playback time, in seconds, that PlayVideo seeks to before playing, so the first 0.5 s of
	/// each clip is skipped by default.
	/// </summary>
	public float movie余裕時間 = 0.5f;
	public AudioClip playAudioClip;

	public Slider bgmSlider, seSlider;
		
	PhaseManager m_phase;
	IEnumerator m_phaseUpdate;

	MainPhase m_mainPhase;

	/// <summary>
	/// Nothing needs applying from Param, so this ends at once.
	/// </summary>
	public override IEnumerator Apply(Param param)
	{
		yield break;
	}

	public override IEnumerator In()
	{
		m_phase = new PhaseManager();
		m_mainPhase = new MainPhase();
		// The phase is set here, but it is not updated until PhaseUpdate starts at the end of In.
		m_phase.CngPhase(m_mainPhase);

		link1Btn.onClick.AddListener(() =>
		{
			URLJump(link1BtnURL);
		});
		link2Btn.onClick.AddListener(() =>
		{
			URLJump(link2BtnURL);
		});

		_クリック禁止UI.gameObject.SetActive(_体験版モード);
		_クリック禁止UI.onClick.AddListener(() =>
		{
			URLJump(link2BtnURL);
		});

		m_videoClips = new List<VideoClip>();
		m_videoEndClips = new List<VideoClip>();

		// Button i loads the 1-based resources, e.g. i = 0 gives "Movie/Movie_1" and
		// "Movie/Movie_End_1". The null placeholders keep the indices aligned even when a button
		// is inactive.
		for (int i = 0; i < uiButtons.Count; i++)
		{
			m_videoClips.Add(null);
			m_videoEndClips.Add(null);

			if (uiButtons[i].gameObject.activeSelf)
			{
				m_videoClips[i] = Resources.Load("Movie/Movie_" + (i+1)) as VideoClip;
				videoPlayers[i].clip = m_videoClips[i];

				m_videoEndClips[i] = (VideoClip)Resources.Load("Movie/Movie_End_" + (i + 1));

				// The loop variable is copied so each listener captures its own index rather than
				// the one shared across iterations.
				int n = i;
				uiButtons[i].Button.onClick.AddListener(() =>
				{
					PlayVideo(n);
				});

				// Reaching the end of a clip hands control to VideoEndAction.
				videoPlayers[i].loopPointReached += VideoEndAction;
			}
		}

		// Starts on the first tab, using whatever clip was loaded for button 0.
		PlayVideo(0);

		// Sliders run from 0 to 100 while volumes run from 0 to 1. For example, a volume of 0.8
		// shows as 80, and moving the slider to 50 stores 0.5. Every change is saved.
		bgmSlider.value = N_AudioManager.Instance.BGMVolume * 100;
		bgmSlider.onValueChanged.AddListener((float value) =>
		{
			N_AudioManager.Instance.BGMVolume = value / 100;

			N_AudioManager.Instance.AudioSave();
		});

		seSlider.value = N_AudioManager.Instance.SeVolume * 100;
		seSlider.onValueChanged.AddListener((float value) =>
		{
			// The SE slider also sets audio track 0 of every video player, so movie sound follows
			// the SE volume.
			foreach (var videoPlayer in videoPlayers)
			{
				videoPlayer.SetDirectAudioVolume(0, value / 100);
			}

			N_AudioManager.Instance.SeVolume = value / 100;

			N_AudioManager.Instance.AudioSave();
		});

		// Applies the stored SE volume to the movies before any slider change happens.
		foreach (var videoPlayer in videoPlayers)
		{
			videoPlayer.SetDirectAudioVolume(0, N_AudioManager.Instance.SeVolume);
		}


		// Only the clip's name is used, to build a resource path under "BGM/".
		N_AudioManager.Instance.PlayBGM("BGM/" + playAudioClip.name);

		m_phaseUpdate = PhaseUpdate();
		StartCoroutine(m_phaseUpdate);
		yield return null;
	}

	/// <summary>
	/// Resets every button to its off look, hides every player, then shows and highlights the
	/// chosen one. It reassigns the main clip, so a player that switched to its end clip starts
	/// over from the main clip.
	/// </summary>
	void PlayVideo(int no)
	{
		foreach (var uiButton in uiButtons)
		{
			uiButton.Button.image.sprite = offBtnImg;
			uiButton.TextLabel.color = offBtnTextColor;
		}

		for (int i = 0; i < videoPlayers.Count; i++)
		{
			videoPlayers[i].gameObject.SetActive(false);
		}
		videoPlayers[no].gameObject.SetActive(true);

		uiButtons[no].Button.image.sprite = playBtnImg;
		uiButtons[no].TextLabel.color = playBtnTextColor;
		m_playVideoNo = no;
		videoPlayers[no].clip = m_videoClips[no];
		videoPlayers[no].time = movie余裕時間;
		videoPlayers[no].Play();
	}

	/// <summary>
	/// The end clip is looked up by m_playVideoNo rather than by which player fired, which lines up
	/// because only the chosen player is left active. A missing end clip leaves the current clip in
	/// place.
	/// </summary>
	void VideoEndAction(VideoPlayer videoPlayer)
	{
		if (m_videoEndClips[m_playVideoNo] != null)
		{
			videoPlayer.clip = m_videoEndClips[m_playVideoNo];
		}
	}

	void URLJump(string url)
	{
		// A string that is not an absolute URI makes the Uri constructor throw, so no browser is
		// opened.
		Application.OpenURL(new System.Uri(url).AbsoluteUri);
	}

	/// <summary>
	/// Steps the phase manager once per frame for as long as the coroutine runs.
	/// </summary>
	public IEnumerator PhaseUpdate()//中止まらないから引数要らない
	{
		while (true)
		{
			m_phase.Update();
			yield return null;
		}
	}
	/// <summary>
	/// Out only waits one frame.
	/// </summary>
	public override IEnumerator Out()
	{
		yield return null;
	}
}

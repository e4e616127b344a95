using System.IO;
using System.Linq;
using Dranonor;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

/// <summary>N_AudioManager as the scene starts it, on a fresh save: master 0.7, each channel 0.7.</summary>
public class AudioManagerTests : StandInTest
{
	const string Clip = "BGM/MainBgm";

	readonly N_AudioManager m_Audio;

	public AudioManagerTests()
	{
		m_Audio = new GameObject("AudioManager").AddComponent<N_AudioManager>();
		// This Step runs the manager's Start, so every test begins after it.
		StandIn.Step();
	}

	/// <summary>
	/// Pool lists every source under the named child, playing or not, and Playing keeps only those
	/// with isPlaying set.
	/// </summary>
	static AudioSource[] Pool(string name) => N_AudioManager.Instance.gameObject.FindDeep(name).GetComponentsInChildren<AudioSource>();

	static AudioSource[] Playing(string name) => Pool(name).Where(s => s.isPlaying).ToArray();

	[Fact]
	public void SaveIsWrittenOnTheFirstRunAndRestoredOnTheNextStart()
	{
		string file = Path.Combine(Application.persistentDataPath, "audiosave.json");
		// The first start writes the save with its defaults, so the file exists before AudioSave
		// is ever called.
		Assert.Equal(0.7f, JsonUtility.FromJson<AudioSave>(File.ReadAllText(file)).bgmVolume);

		m_Audio.BGMVolume = 0.4f;
		m_Audio.SeMute = true;
		m_Audio.AudioSave();
		// Reset unloads the manager, so the new one can only get 0.4 and the mute by reading the
		// file back.
		StandIn.Reset();
		new GameObject("AudioManager").AddComponent<N_AudioManager>();
		StandIn.Step();

		Assert.Equal(0.4f, N_AudioManager.Instance.BGMVolume);
		Assert.True(N_AudioManager.Instance.SeMute);
	}

	[Fact]
	public void BgmFadesInToMasterTimesChannelTimesOwnVolume()
	{
		m_Audio.PlayBGM(Clip, new N_AudioManager.BgmData { FadeInTime = 1, Volume = 0.5f });
		var bgm = Playing("BgmManager").Single();
		// A one-second fade starts at 0 and rises to 0.1225 after 0.5 s, half of 0.245; after 1.25
		// s it holds at 0.245.
		Assert.Equal(0f, bgm.volume);

		Frames(2, 0.25f);
		Assert.Equal(0.1225f, bgm.volume, 4);

		Frames(3, 0.25f);
		Assert.Equal(0.245f, bgm.volume, 4);

		// Playing again crossfades: the old source is halfway down at 0.1225, and a second source
		// is halfway up at 0.245, half of 0.49, so its own volume counts as 1.
		m_Audio.PlayBGM(Clip, new N_AudioManager.BgmData { FadeInTime = 1 });
		Frames(2, 0.25f);
		Assert.Equal(0.1225f, bgm.volume, 4);
		Assert.Equal(0.245f, Playing("BgmManager").Single(s => s != bgm).volume, 4);
	}

	[Fact]
	public void BgmReplacesStopsKeepingTheClipResumesAndDeletes()
	{
		var clip = Resources.Load<AudioClip>("Audio/" + Clip);
		m_Audio.PlayBGM(Clip);
		Frames(60);
		m_Audio.PlayBGMAudioClip(clip, new N_AudioManager.BgmData { StartTime = 2 });
		var bgm = Playing("BgmManager").Single();
		Assert.Equal(2f, bgm.time);

		m_Audio.StopBGM(0.5f);
		// 31 frames of 1/60 s pass the 0.5 s fade, and the stopped source keeps its clip so
		// RePlayBGM can restart it.
		Frames(31);
		Assert.Empty(Playing("BgmManager"));
		Assert.Same(clip, bgm.clip);

		m_Audio.RePlayBGM();
		Frames(30, 0.02f);
		// 30 frames of 0.02 s give the 0.6 s that SaveBGM records, and RePlaySaveBGM returns to it
		// after PlayBGM has started the clip again.
		m_Audio.SaveBGM();
		m_Audio.PlayBGM(Clip);
		m_Audio.RePlaySaveBGM();
		Assert.Equal(0.6f, Playing("BgmManager").Single().time, 4);

		m_Audio.DelBGM(0.5f);
		Frames(31);
		// DelBGM fades out over 0.5 s and then leaves no clip on any source of the pool.
		Assert.All(Pool("BgmManager"), s => Assert.Null(s.clip));

		// The ME is played on the BGM pool, where SetTimeME seeks it.
		m_Audio.PlayME(Clip, loopFlg: false);
		m_Audio.SetTimeME(2.5f);
		Assert.Equal(2.5f, Playing("BgmManager").Single().time);
	}

	[Fact]
	public void SeFrameOnlyKeepsOtherSeOutForThatFrame()
	{
		m_Audio.PlaySE(Clip);
		// PlaySE_FlameOnly keeps out the PlaySE that follows in the same frame, so only one source
		// plays; after Step a PlaySE plays again.
		m_Audio.PlaySE_FlameOnly(Clip);
		m_Audio.PlaySE(Clip);
		Assert.Single(Playing("SeManager"));

		StandIn.Step();
		m_Audio.PlaySE(Clip);
		Assert.Equal(2, Playing("SeManager").Length);

		m_Audio.StopSE(0.1f);
		Frames(10);
		Assert.Empty(Playing("SeManager"));
		m_Audio.RePlaySE();
		// RePlaySE brings back three sources, one more than were playing when StopSE ran.
		Assert.Equal(3, Playing("SeManager").Length);
		m_Audio.DelSE();
		Assert.All(Pool("SeManager"), s => Assert.Null(s.clip));
	}

	[Fact]
	public void BgsPlaysByIdAndTheClipCallReachesTheBgsPool()
	{
		m_Audio.PlayBGS(Clip, "rain");
		m_Audio.PlayBGSAudioClip(Resources.Load<AudioClip>("Audio/" + Clip));
		Assert.Equal(2, Playing("BgsManager").Length);

		m_Audio.StopBGS();
		// StopBGS without an id leaves the rain source as the only one playing.
		var rain = Playing("BgsManager").Single();
		m_Audio.StopBGS("rain", 0.1f);
		Frames(10);
		Assert.False(rain.isPlaying);
		m_Audio.RePlayBGS("rain");
		Assert.True(rain.isPlaying);
		m_Audio.DelBGS("rain");
		Assert.Null(rain.clip);
	}

	[Fact]
	public void VoiceStopsById()
	{
		m_Audio.PlayVoice(Clip, "hero", true);
		m_Audio.PlayVoice(Clip, "villain");
		// The hero voice is the only looping source, which tells it apart.
		var hero = Pool("VoiceManager").Single(s => s.loop);

		m_Audio.StopVoice("hero");
		Assert.False(hero.isPlaying);
		Assert.Single(Playing("VoiceManager"));

		m_Audio.StopVoice();
		Assert.Empty(Playing("VoiceManager"));

		for (int i = 0; i < 8; i++) m_Audio.PlayVoice(Clip, "extra" + i);
		// After eight other voices, the hero id still restarts the same source.
		m_Audio.PlayVoice(Clip, "hero", true);
		Assert.True(hero.isPlaying);
	}

	[Fact]
	public void OutputsAreMasterTimesChannelTimesOwnVolumeAndMutesKeepTheLevel()
	{
		m_Audio.PlayBGM(Clip, new N_AudioManager.BgmData { Volume = 0.5f });
		m_Audio.PlaySE(Clip);
		var bgm = Playing("BgmManager").Single();
		// With master 0.5 and BGMVolume clamped from 1.5 to 1, the output becomes 0.5 × 1 × 0.5 =
		// 0.25.
		Assert.Equal(0.245f, bgm.volume, 4);

		m_Audio.MasterVolume = 0.5f;
		m_Audio.BGMVolume = 1.5f;
		Assert.Equal(1f, m_Audio.BGMVolume);
		Assert.Equal(0.25f, bgm.volume, 4);

		// A mute zeroes the output but keeps the stored level, so unmuting restores 0.25.
		m_Audio.BGMMute = true;
		Assert.Equal(0f, bgm.volume);
		Assert.Equal(1f, m_Audio.BGMVolume);
		m_Audio.BGMMute = false;
		Assert.Equal(0.25f, bgm.volume, 4);

		m_Audio.MasterMute = true;
		Assert.Equal(0f, Playing("SeManager").Single().volume);
		m_Audio.AllAudioStop();
		Assert.Empty(Playing("BgmManager").Concat(Playing("SeManager")));
	}

	[Fact]
	public void ClipByAddressPlaysAFrameLaterIsKeptAndLoadsAgainAfterRelease()
	{
		string folder = Path.Combine(Addressables.RuntimePath, "Audio", "SE");
		Directory.CreateDirectory(folder);
		// The copied wav makes "Audio/SE/Chime" loadable by address, while "SE/None" has no file
		// and its name is printed.
		File.Copy(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Audio", "Bgm", "MainBgm.wav"), Path.Combine(folder, "Chime.wav"), true);
		Assert.Contains("SE/None", Printed(() => m_Audio.PlaySE("SE/None")));

		m_Audio.PlaySE("SE/Chime");
		// An address load completes only at the start of the next Step, so nothing plays before
		// it.
		Assert.Empty(Playing("SeManager"));
		StandIn.Step();
		var first = Playing("SeManager").Single().clip;
		// The loaded clip is kept under its full address, so the second PlaySE plays at once.
		Assert.Same(first, m_Audio.AddressableAudioKeep["Audio/SE/Chime"]);
		m_Audio.PlaySE("SE/Chime");
		Assert.Equal(2, Playing("SeManager").Length);

		m_Audio.DelSE();
		m_Audio.AddressableRelease();
		// AddressableRelease destroys the kept clip, and the next PlaySE loads it again, a frame
		// later.
		Assert.False(first);
		m_Audio.PlaySE("SE/Chime");
		StandIn.Step();
		Assert.True(Playing("SeManager").Single().clip);
	}

	[Fact]
	public void LoopingBgmJumpsFromLoopEndToLoopStart()
	{
		m_Audio.PlayBGM(Clip);
		m_Audio.PlaySE(Clip);
		var bgm = Playing("BgmManager").Single();
		var se = Playing("SeManager").Single();
		// From 3.45 s a 0.1 s step crosses the BGM's loop end, so it jumps back to the loop start
		// at 1, while the SE source just moves on to 3.55.
		bgm.time = se.time = 3.45f;

		StandIn.Step(0.1f);

		Assert.Equal(1f, bgm.time);
		Assert.Equal(3.55f, se.time, 4);
	}
}

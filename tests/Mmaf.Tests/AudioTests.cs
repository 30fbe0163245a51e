/*
 * Exercises the game's audio through its prefab singletons: sound effects, voice, ambience, music
 * fades, mute options, pausing, and the visual effects that share the frame clock. AudioWorld
 * gives every test a new user profile and no training session, and it sets the time scale to 1.
 * Its helpers read the sound names on a channel, the AudioSource of one sound, and a mixer's
 * exposed float. Tests trigger a sound, then advance frames with Wait or Engine.Step, then check
 * what is on each channel. They also check mixer levels in decibels and the errors logged.
 */
using System.Collections.Generic;
using System.Linq;
using LanbeTia.Unity;
using LanbeTia.Unity.Mmaf;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using AudioType = LanbeTia.Unity.Mmaf.Audio.Type;

namespace Mmaf.Tests
{
    /// <summary>The audio singletons from their prefabs, a fresh user, the errors the game logs.</summary>
    public abstract class AudioWorld : TestWorld
    {

        /// <summary>
        /// Clearing the training session matters because a session suppresses the crowd ambience,
        /// as NoCrowdWhileSparringOrCreatingTheFirstFighter shows.
        /// </summary>
        protected AudioWorld()
        {
            MonoSingleton<GameState>.Instance.SetUser(new UserProfile());
            Singleton<TrainingInfo>.Instance.Session = null;
            // The ripple test sets the time scale to zero, so each test starts from full speed.
            Time.timeScale = 1f;
        }

        public override void Dispose()
        {
            // Restored here as well, so that a test ending at time scale 0 does not leave scaled
            // time frozen for whatever runs next.
            Time.timeScale = 1f;
            base.Dispose();
        }

        protected static Audio Channels { get { return PrefabSingleton<Audio>.Instance; } }

        protected static AmbianceManager Ambiance { get { return PrefabSingleton<AmbianceManager>.Instance; } }

        /// <summary>The names of the sounds on the channel.</summary>
        protected static List<string> On(AudioType type)
        {
            // Lists the names in the order GetAllSounds returns them, so tests that expect two
            // sounds sort the list before comparing it.
            return Channels.GetAllSounds(type).Select(s => s.name).ToList();
        }

        protected static AudioSource Source(AudioType type, string name)
        {
            return Channels.GetAudioSound(type, name).GetComponent<AudioSource>();
        }

        protected static float Mixer(string asset, string name)
        {
            float value;
            // Loads the mixer by resource path on every call and reads the exposed parameter in
            // decibels; tests expect 0 for a group at full level and -80 for a silenced one. The
            // bool result of GetFloat is ignored.
            Resources.Load<AudioMixer>(asset).GetFloat(name, out value);
            return value;
        }

        protected static void Wait(float seconds)
        {
            // Treats a second as thirty frames and adds one more frame; for example, Wait(0.5f)
            // runs ceil(15) + 1 = 16 frames.
            Engine.RunFrames(Mathf.CeilToInt(seconds * 30f) + 1);
        }

        protected static AudioClip Clip(string name)
        {
            // Clip names are relative to the "audio/" resource folder; Clip("music/fight") loads
            // "audio/music/fight".
            return Resources.Load<AudioClip>("audio/" + name);
        }
    }

    public class AudioChannelTests : AudioWorld
    {
        [Fact]
        public void SoundEffectPlaysOnTheSfxChannelUntilItsClipEnds()
        {
            var sfx = PrefabSingleton<SFXManager>.Instance;
            // ButtonSfx.None adds nothing, so only the primary button sound is expected.
            sfx.PlayButtonSfx(ButtonSfx.None);
            sfx.PlayButtonSfx(ButtonSfx.Primary);
            // Nothing is on the channel until a frame has passed, because the sound appears only
            // after Engine.Step.
            Assert.Empty(On(AudioType.SFX));
            Engine.Step();

            Assert.Equal(new[] { "button_primary" }, On(AudioType.SFX));
            var source = Source(AudioType.SFX, "button_primary");
            Assert.True(source.isPlaying);
            Assert.False(source.loop);
            Assert.Equal("Main", source.outputAudioMixerGroup.name);
            // Assert.Same holds because Resources.Load returns the already loaded mixer asset.
            Assert.Same(Resources.Load<AudioMixer>("Audio/SFX"), source.outputAudioMixerGroup.audioMixer);

            // The clip is kept: a second play starts at once, on the same clip.
            sfx.PlayButtonSfx(ButtonSfx.Primary);
            var sounds = Channels.GetAllSounds(AudioType.SFX);
            Assert.Equal(2, sounds.Count);
            Assert.Same(sounds[0].Clip, sounds[1].Clip);

            // Once the clip has ended, the sound is removed from the channel, and the game must
            // have logged no error along the way.
            Wait(1.1f);
            Assert.Empty(On(AudioType.SFX));
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void VoiceTakesItsOwnNameAndTheMasterGroupWhenGivenNone()
        {
            Channels.Voice(Clip("v_intro"), null, "coach_line");
            // A null clip adds no sound, so only "coach_line" is on the voice channel. The name
            // argument replaces the clip's own name.
            Channels.Voice(null, null, "nothing");

            Assert.Equal(new[] { "coach_line" }, On(AudioType.Voice));
            Assert.True(Channels.IsPlaying(AudioType.Voice, "coach_line"));
            Assert.Equal("Master", Source(AudioType.Voice, "coach_line").outputAudioMixerGroup.name);
            // Called without a name, IsPlaying checks the whole channel.
            Assert.False(Channels.IsPlaying(AudioType.SFX));
            Wait(1.1f);
            Assert.False(Channels.IsPlaying(AudioType.Voice));
        }

        [Fact]
        public void AmbienceLoopsOnItsGroupAndChannelVolume()
        {
            // Ambience is chosen by the screen's type name.
            Ambiance.ToScreen(typeof(GymHud).Name);
            Wait(0.1f);

            Assert.Equal(new[] { "gymambience" }, On(AudioType.Ambiance));
            var source = Source(AudioType.Ambiance, "gymambience");
            Assert.True(source.loop);
            Assert.Equal("Primary", source.outputAudioMixerGroup.name);
            Wait(3f);
            Assert.True(source.isPlaying);
            // The primary group stays at 0 dB while the loop runs.
            Assert.Equal(0f, Mixer("Audio/Ambiance", "AmbiancePrimary"));

            // After 0.6 s both the primary and the tertiary group sit at -80 dB.
            Ambiance.LowerToNoVolume();
            Wait(0.6f);
            Assert.Equal(-80f, Mixer("Audio/Ambiance", "AmbiancePrimary"));
            Assert.Equal(-80f, Mixer("Audio/Ambiance", "AmbianceTertiary"));
        }
    }

    public class AudioMixerTests : AudioWorld
    {
        [Fact]
        public void SfxOptionMutesEveryChannelButMusicAndStopsAmbienceAndCommentaryLoading()
        {
            // SetSfxState(true) mutes sound effects and SetMusicState(false) leaves music on;
            // nothing changes until LoadFromPrefs applies them.
            Prefs.SetSfxState(true);
            Prefs.SetMusicState(false);
            Prefs.LoadFromPrefs();

            Assert.True(Channels.IsSfxMuted());
            Assert.False(Channels.IsMusicMuted());
            foreach (string channel in new[] { "SFXVolume", "VoiceVolume", "CommentaryVolume", "AmbianceVolume" })
                Assert.Equal(Audio.MinVolume, Mixer("Audio/Master", channel));

            // While effects are muted, neither the ambience loop nor a commentary line is loaded.
            Ambiance.ToScreen(typeof(GymHud).Name);
            PrefabSingleton<CommentaryManager>.Instance.GetCommentary(CommType.Impact, new { DamageDone = 8 });
            Wait(0.2f);
            Assert.Empty(On(AudioType.Ambiance));
            Assert.Empty(On(AudioType.Commentary));

            // Unmuting and reloading prefs lets the same requests load "gymambience" and the
            // general welcome line.
            Prefs.SetSfxState(false);
            Prefs.LoadFromPrefs();
            Assert.False(Channels.IsSfxMuted());
            Ambiance.ToScreen(typeof(GymHud).Name);
            PrefabSingleton<CommentaryManager>.Instance.GetCommentary(CommType.General, null, false);
            Wait(0.2f);
            Assert.Equal(new[] { "gymambience" }, On(AudioType.Ambiance));
            Assert.Equal(new[] { "welcome_gym" }, On(AudioType.Commentary));
        }

        [Fact]
        public void OnlyExactlyTheMinimumCountsAsMuted()
        {
            Prefs.SetMusicState(true);
            Prefs.LoadFromPrefs();
            // Setting the music state to true lowers the MusicVolume parameter to the minimum,
            // which reads as muted.
            Assert.True(Channels.IsMusicMuted());

            // A level near the minimum but not equal to it no longer reads as muted, and GetVolume
            // reports it unchanged.
            Channels.SetMasterVolume("MusicVolume", -79.9f);
            Assert.False(Channels.IsMusicMuted());
            Assert.Equal(-79.9f, Channels.GetVolume(AudioType.Music));
        }
    }

    public class AudioFadeTests : AudioWorld
    {
        [Fact]
        public void MusicCrossFadesBetweenScreensAndKeepsATrackPlaying()
        {
            var music = PrefabSingleton<MusicMan>.Instance;
            bool called = false;
            // The callback runs once the fade into the combat track finishes, within the 1.1 s
            // waited.
            music.ToScreen(typeof(CombatHud).Name, () => called = true);
            Wait(1.1f);
            Assert.True(called);
            Assert.Equal(new[] { "fight" }, On(AudioType.Music));
            // The new track reaches Audio.MaxVolume, compared to three decimal places.
            Assert.Equal(Audio.MaxVolume, Channels.GetVolume(AudioType.Music, Clip("music/fight")), 3);

            // The combat overview uses the same track as combat, so "fight" keeps playing with no
            // cross-fade.
            music.ToScreen(typeof(CombatOverviewHud).Name);
            Wait(0.1f);
            Assert.Equal(new[] { "fight" }, On(AudioType.Music));

            // Halfway through the cross-fade to the gym, both tracks are on the channel with
            // levels between -60 and -20 dB. After another 0.7 s the old track has been removed
            // and only "menu" still plays.
            music.ToScreen(typeof(GymHud).Name);
            Wait(0.5f);
            Assert.Equal(new[] { "fight", "menu" }, On(AudioType.Music).OrderBy(n => n));
            Assert.InRange(Channels.GetVolume(AudioType.Music, Clip("music/fight")), -60f, -20f);
            Assert.InRange(Channels.GetVolume(AudioType.Music, Clip("music/menu")), -60f, -20f);
            Wait(0.7f);
            Assert.Equal(new[] { "menu" }, On(AudioType.Music));
            Assert.True(Source(AudioType.Music, "menu").isPlaying);
        }

        [Fact]
        public void SoundsFadeOrStopAndGoAway()
        {
            var sfx = PrefabSingleton<SFXManager>.Instance;
            Ambiance.ToScreen(typeof(GymHud).Name);

            // A loop stopped while its clip loads never starts; a stopped sound goes next frame.
            sfx.PlayUISfx(UISfx.Xp);
            // The XP loop is stopped before its clip has loaded, so it never appears on the
            // channel; the level sound plays alone.
            sfx.StopXpCounter();
            sfx.PlayUISfx(UISfx.Level);
            Wait(0.1f);
            Assert.Equal(new[] { "ui_level" }, On(AudioType.SFX));
            // Stopped sounds stay on the channel until the next frame removes them.
            Channels.StopAllSounds(AudioType.SFX);
            Engine.Step();
            Assert.Empty(On(AudioType.SFX));

            sfx.PlayUISfx(UISfx.Xp);
            // The XP counter sound loops, so it stays on the channel through the two-second wait
            // until StopXpCounter ends it.
            Assert.True(Source(AudioType.SFX, "ui_xp").loop);
            Wait(2f);
            sfx.StopXpCounter();
            Engine.Step();
            Assert.Empty(On(AudioType.SFX));

            var gym = Channels.GetAudioSound(AudioType.Ambiance, "gymambience").Clip;
            // Fading over 1 s leaves the level between -50 and -30 dB at the halfway point; once
            // the fade is done the sound is removed.
            Channels.FadeSound(AudioType.Ambiance, gym, 1f);
            Wait(0.5f);
            Assert.InRange(Channels.GetVolume(AudioType.Ambiance, gym), -50f, -30f);
            Wait(0.6f);
            Assert.Empty(On(AudioType.Ambiance));
        }

        [Fact]
        public void PausedSoundsOutliveTheirClipAndResume()
        {
            PrefabSingleton<SFXManager>.Instance.PlayUISfx(UISfx.Swoosh);
            Channels.Voice(Clip("v_intro"), null, "coach_line");
            Wait(0.1f);

            // An ad pauses the sounds (false), and resumes them (true) when it closes.
            Channels.PauseAll(false);
            // The two-second wait is longer than both clips, yet the paused sounds stay. IsPlaying
            // still reports the paused voice, because it checks the sound's presence rather than
            // the source's state.
            Wait(2f);
            Assert.False(Source(AudioType.SFX, "ui_swoosh").isPlaying);
            Assert.True(Channels.IsPlaying(AudioType.Voice, "coach_line"));

            Channels.PauseAll(true);
            // Resuming restarts the source at once, within the same frame.
            Assert.True(Source(AudioType.SFX, "ui_swoosh").isPlaying);
            Wait(0.5f);
            // The remainder of the swoosh ends between 0.5 and 1.1 s after resuming, and the voice
            // line is gone by then too.
            Assert.Equal(new[] { "ui_swoosh" }, On(AudioType.SFX));
            Wait(0.6f);
            Assert.Empty(On(AudioType.SFX));
            Assert.Empty(On(AudioType.Voice));
        }
    }

    public class AudioAmbianceTests : AudioWorld
    {
        private static void ToScreen<T>()
        {
            ToScreen(typeof(T).Name);
        }

        /// <summary>
        /// Each screen change waits 1.2 s so that ambience fades finish before the test checks the
        /// result.
        /// </summary>
        private static void ToScreen(string screen)
        {
            Ambiance.ToScreen(screen);
            Wait(1.2f);
        }

        [Fact]
        public void EachScreenTypeHasItsAmbience()
        {
            ToScreen<GymHud>();
            Assert.Equal(new[] { "gymambience" }, On(AudioType.Ambiance));
            Assert.Equal(0f, Mixer("Audio/Ambiance", "AmbiancePrimary"));

            ToScreen<ShopHud>();
            Assert.Equal(new[] { "gymambience" }, On(AudioType.Ambiance));
            // The shop keeps the gym loop but brings the primary group down to -20 dB; the combat
            // screen later restores it to 0 dB.
            Assert.Equal(-20f, Mixer("Audio/Ambiance", "AmbiancePrimary"), 3);

            ToScreen<CombatHud>();
            Assert.Equal(new[] { "crowd_loop" }, On(AudioType.Ambiance));
            Assert.Equal(0f, Mixer("Audio/Ambiance", "AmbiancePrimary"), 3);

            // Passed as a plain string because no type is used for this screen; the loading screen
            // keeps the crowd loop.
            ToScreen("LoadingHud");
            Assert.Equal(new[] { "crowd_loop" }, On(AudioType.Ambiance));

            ToScreen<StoryHud>();
            Assert.Empty(On(AudioType.Ambiance));

            // The combat screen in the gym keeps the gym's ambience.
            new GameObject("Gym").AddComponent<GymController>();
            // Initialise makes the scene controller see the new gym controller, which switches the
            // combat ambience to the gym's.
            MonoSingleton<SceneController>.Instance.Initialise();
            ToScreen<CombatHud>();
            Assert.Equal(new[] { "gymambience" }, On(AudioType.Ambiance));
            Assert.Empty(m_Errors);
        }

        [Fact]
        public void NoCrowdWhileSparringOrCreatingTheFirstFighter()
        {
            Singleton<TrainingInfo>.Instance.Session = new TrainingSession();
            ToScreen<CombatHud>();
            // With a training session set, even damage brings neither the crowd loop nor a cheer.
            Ambiance.Damage(10);
            Wait(0.2f);
            Assert.Empty(On(AudioType.Ambiance));

            Singleton<TrainingInfo>.Instance.Session = new MinigameSession();
            // The tutorial data is loaded by running the initialise enumerator to its end when it
            // is missing, before the tutorial stage is set on the user.
            if (Data.Instance.Tutorial == null)
            {
                var steps = Data.Instance.Initialise(null);
                while (steps.MoveNext()) { }
            }
            GameState.User.Tutorial.SetPersistence(GameState.User, TutorialStage.CreateFighter);
            ToScreen<CombatOverviewHud>();
            Assert.Empty(On(AudioType.Ambiance));
        }

        [Fact]
        public void CrowdCheersByTheDamageDoneAndFadesTheCheerAway()
        {
            ToScreen<CombatHud>();

            // Zero damage adds no cheer, only the crowd loop.
            Ambiance.Damage(0);
            Wait(0.2f);
            Assert.Equal(new[] { "crowd_loop" }, On(AudioType.Ambiance));

            // Five damage adds one medium cheer variant on the Secondary group, and six adds a big
            // one; the big-cheer check reads only names starting with "hit_big0", whatever else
            // stays on the channel.
            Ambiance.Damage(5);
            Wait(0.2f);
            var medium = On(AudioType.Ambiance).Except(new[] { "crowd_loop" }).ToList();
            Assert.Single(medium);
            Assert.StartsWith("hit_medium0", medium[0]);
            Assert.Equal("Secondary", Source(AudioType.Ambiance, medium[0]).outputAudioMixerGroup.name);

            Ambiance.Damage(6);
            Wait(0.6f);
            var big = On(AudioType.Ambiance).Where(n => n.StartsWith("hit_big0")).ToList();
            Assert.Single(big);
            Assert.Equal(0f, Mixer("Audio/Ambiance", "AmbianceSecondary"), 3);

            // The cheer holds 4 s, then fades out over 4 s; the crowd loop stays.
            Wait(4f);
            // Four seconds into the hold the secondary group has started fading, so its level is
            // between -20 and -1 dB.
            Assert.InRange(Mixer("Audio/Ambiance", "AmbianceSecondary"), -20f, -1f);
            Wait(4.1f);
            Assert.Equal(-80f, Mixer("Audio/Ambiance", "AmbianceSecondary"), 3);
            Assert.Contains("crowd_loop", On(AudioType.Ambiance));
            Assert.Empty(m_Errors);
        }
    }

    public class AudioEffectTests : AudioWorld
    {
        private static AnimationEffect NewEffect()
        {
            // The ripple prefab is placed under a canvas with a RectTransform, as a UI effect.
            var canvas = new GameObject("Hud", typeof(RectTransform), typeof(Canvas)).transform;
            var ripple = Object.Instantiate(Resources.Load<GameObject>("Effects/Ripple"), canvas);
            return ripple.transform.Find("FxRipple").GetComponent<AnimationEffect>();
        }

        [Fact]
        public void AnimationEffectPlaysAndCallsBackAtItsEnd()
        {
            var effect = NewEffect();
            // The effect is given one frame before Play is called.
            Engine.Step();
            int calls = 0;
            effect.Play(() => calls++);
            Assert.True(effect.IsPlaying);
            // The end callback comes between 0.3 and 0.6 s after Play, and IsPlaying turns false
            // at that point.
            Wait(0.3f);
            Assert.Equal(0, calls);
            Wait(0.3f);
            Assert.Equal(1, calls);
            Assert.False(effect.IsPlaying);

            // A state the effect does not hold ends at once; a stopped one never calls back.
            effect.PlayCustom("Missing", () => calls++);
            Assert.Equal(2, calls);
            effect.Play(() => calls++);
            effect.Stop();
            Wait(0.6f);
            Assert.Equal(2, calls);
            // Stop also deactivates the effect's game object.
            Assert.False(effect.gameObject.activeSelf);
        }

        [Fact]
        public void AnimationEventsChainOnATriggerAndGoTogether()
        {
            var effect = NewEffect();
            var heard = new List<string>();
            // Both handlers on "hit" run in the order they were registered. An event with no
            // handlers does nothing, and RemoveEvents drops every handler of the name, so the last
            // raise adds nothing.
            effect.RegisterEvent("hit", () => heard.Add("a"));
            effect.RegisterEvent("hit", () => heard.Add("b"));
            effect.OnAnimationEvent("hit");
            effect.OnAnimationEvent("other");
            effect.RemoveEvents("hit");
            effect.OnAnimationEvent("hit");
            Assert.Equal(new[] { "a", "b" }, heard);
        }

        [Fact]
        public void RipplesComeFromThePoolAndGoBack()
        {
            var canvas = new GameObject("Hud", typeof(RectTransform), typeof(Canvas)).transform;
            var manager = Object.Instantiate(Resources.Load<GameObject>("RippleManager"), canvas).GetComponent<RippleManager>();
            // The manager's five children are the pool; none of them is active at the start.
            var ripples = manager.transform.Cast<Transform>().ToList();
            int Showing() => ripples.Count(r => r.gameObject.activeSelf);
            Assert.Equal(5, ripples.Count);
            Assert.Equal(0, Showing());

            // The mouse position takes effect after a step, and the ripple is placed at that
            // position as its anchored position.
            Engine.SetMouse(new Vector2(120, 340), false);
            Engine.Step();
            manager.FireRipple();
            Assert.Equal(1, Showing());
            var shown = ripples.First(r => r.gameObject.activeSelf);
            Assert.Equal(new Vector2(120, 340), ((RectTransform)shown.Find("FxRipple")).anchoredPosition);
            // A ripple deactivates itself within 0.6 s, going back to the pool.
            Wait(0.6f);
            Assert.Equal(0, Showing());

            // With all five out the oldest is taken again: six quick ripples show at the last five places.
            for (int i = 0; i < 6; i++)
            {
                // The x positions are 0, 10, 20, 30, 40 and 50; the sixth ripple reuses the one at
                // 0.
                Engine.SetMouse(new Vector2(10 * i, 0), false);
                Engine.Step();
                manager.FireRipple();
            }
            Assert.Equal(new[] { 10f, 20f, 30f, 40f, 50f }, ripples.Where(r => r.gameObject.activeSelf).Select(r => ((RectTransform)r.Find("FxRipple")).anchoredPosition.x).OrderBy(x => x));
            // Reuse keeps the pool at five children instead of adding more.
            Assert.Equal(5, manager.transform.childCount);
            manager.KillRipples();
            Assert.Equal(0, Showing());

            Time.timeScale = 0f;
            // With the time scale at zero, FireRipple shows nothing.
            manager.FireRipple();
            Assert.Equal(0, Showing());
        }

        [Fact]
        public void SpriteSheetStepsThroughItsFramesAndLoops()
        {
            var sheet = Object.Instantiate(Resources.Load<GameObject>("Effects/SpriteSheet"));
            Engine.Step();
            var material = sheet.GetComponent<Renderer>().material;
            // A texture scale of 0.5 on each axis means a 2 x 2 sheet of frames.
            Assert.Equal(new Vector2(0.5f, 0.5f), material.mainTextureScale);
            var frames = new List<Vector2>();
            for (int i = 0; i < 15; i++)
            {
                // Fifteen steps of 0.05 s cover 0.75 s; an offset is recorded only when it differs
                // from the last one, so each frame appears once per visit.
                if (frames.Count == 0 || frames[frames.Count - 1] != material.mainTextureOffset)
                    frames.Add(material.mainTextureOffset);
                Engine.Step(0.05f);
            }
            // Frames 0, 1, 2 of a 2 x 2 sheet held 0.1, 0.2 and 0.1 s, then frame 0 again.
            Assert.Equal(new[] { new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0f, 0f), new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f) }, frames.Take(5));
        }
    }
}

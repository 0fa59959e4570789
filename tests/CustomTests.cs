/*
 * Drives the custom template courseware through the EngineTest harness. Each test starts it on the
 * sample folder or a changed copy, advances simulated time with Engine.Run or RunUntil, and clicks
 * scene objects. It then asserts on transforms, audio sources, animator states, the captured Log
 * text and avatar fields read with the Field helper. StartCustom is the usual entry point, so most
 * timings below count from 0.1 s after the idle clip's log line. The static Actor and Avatar
 * properties go through GameManager._Instance, so they are only usable once a start has built the
 * actor.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CustomTemplet;
using NewKeJian.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameManager = CustomTemplet.GameManager;

/// <summary>The custom template courseware, started as the README starts it, on samples/custom.</summary>
public class CustomTests : EngineTest
{
    /// <summary>
    /// Hotspot names are joined onto this body path. A hotspot parented to a bone, such as
    /// Trigger_idle_3 under Head, needs the extra segment.
    /// </summary>
    const string Body = "Actor/Model/Body";

    /// <summary>
    /// Read through the singleton on every access, so this is only valid after a start has created
    /// the actor.
    /// </summary>
    static CustomActor Actor { get { return GameManager._Instance.m_Actor; } }
    static CustomAvatar Avatar { get { return Actor.transform.Find("Model").GetComponent<CustomAvatar>(); } }

    /// <summary>Starts it and runs until the entrance is over and the idle clip plays.</summary>
    void StartCustom(string samples = null)
    {
        // A null argument falls back to the shared custom samples, so a caller passes a folder
        // only to run on a changed copy.
        Host.Start("custom", samples ?? Samples("custom"));
        // The two spaces in this log text belong to it as written. The extra tenth of a second
        // means every test timed from here begins 0.1 s into the idle clip.
        RunUntil(() => Log.Contains("AnimatoPlay:  idle"));
        Engine.Run(0.1f);
    }

    static Sprite SpriteOfWidth(int width)
    {
        // The sample images are told apart only by texture width: 5 for the hotspot image and 6
        // for the idle clip's cue image. This returns the first shown sprite of that width, or
        // null when none is up.
        Image image = Find("UIImageManager").GetComponentsInChildren<Image>().FirstOrDefault(i => i.sprite != null && i.sprite.texture.width == width);
        return image == null ? null : image.sprite;
    }

    [Fact]
    public void LoadAndEntrance_BuildHotspotsPlayTheEntranceAndEndInIdle()
    {
        // Started directly rather than through StartCustom, so the checks below can watch the
        // entrance before idle begins.
        Host.Start("custom", Samples("custom"));
        RunUntil(() => GameObject.Find("ActorParent") != null);
        Assert.Contains("GameInteraction: MsgRemoveCWModelLoadingView", Log);
        Assert.Contains("GameInteraction: MsgActiveResetButton", Log);
        // Four hotspots are registered for idle. A nested one such as Trigger_idle_3 gets a
        // SubTrigger, and a plain one gets a BaseTrigger.
        Assert.Equal(4, Field<Dictionary<string, List<Trigger_Base>>>(Avatar, "m_HotSpotDic")["idle"].Count);
        Assert.NotNull(Actor.transform.Find("Model/Body/Trigger_idle_1").GetComponent<CustomTemplet.BaseTrigger>());
        Assert.NotNull(Actor.transform.Find("Model/Body/Head/Trigger_idle_3").GetComponent<SubTrigger>());
        // The second idle interaction already holds its loaded media here: a 1 s and a 0.5 s audio
        // clip and a 5-pixel-wide image.
        List<BaseInteractionData> datas = GameManager._Instance.m_CustomData.customAnimDatas["idle"].animInteractions[1].interactionDatas;
        Assert.Equal(1f, ((InteractionData_AudioPlay)datas[0]).GetClip().length, 2);
        Assert.Equal(0.5f, ((InteractionData_AudioPlay)datas[1]).GetClip().length, 2);
        Assert.Equal(5, ((InteractionData_ImagePlay)datas[2]).GetImage().texture.width);
        Assert.Equal(1f, Find<AudioSource>("Actor/BGM").clip.length, 2);
        Assert.True(Find<AudioSource>("Actor/BGM").isPlaying);

        // Timeline from here: the sparkle effect exists at 0.1 s. Its sound and the born animation
        // are still idle at 0.3 s and running at 0.7 s. By 2.3 s the effect, the ActorParent
        // holder and the actor's Animation component are all gone.
        Engine.Run(0.1f);
        GameObject effect = Find("ActorParent/Sparkle(Clone)");
        AudioSource sound = effect.GetComponentInChildren<AudioSource>();
        Animation born = Find<Animation>("ActorParent/Actor");
        Engine.Run(0.2f);
        Assert.Equal(0f, sound.time);
        Assert.False(born.isPlaying);
        Engine.Run(0.4f);
        Assert.True(sound.time > 0);
        Assert.True(born.isPlaying);
        Engine.Run(1.6f);
        // A destroyed Unity object only compares equal to null through Unity's overloaded ==
        // operator, so Assert.Null would not see it as gone.
        Assert.True(effect == null);
        Assert.Null(GameObject.Find("ActorParent"));
        Assert.Null(Find("Actor").GetComponent<Animation>());

        // After the entrance the actor sits at its configured pose: position (0, -0.5, 3), yaw 30,
        // unit scale, with idle looping.
        Engine.Run(0.2f);
        Near(new Vector3(0, -0.5f, 3), Find("Actor").transform.position);
        Near(30, Find("Actor").transform.eulerAngles.y);
        Near(Vector3.one, Find("Actor").transform.localScale);
        Assert.Equal("idle", ClipName("Actor/Model"));
        Assert.Equal(AnimBackType.ToLoop, Field<AnimBackType>(Avatar, "m_CurrentABT"));
    }

    [Fact]
    public void CommaCulture_ReadsTheTemplatesDottedNumbers()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as the decimal separator, so a culture-dependent parse of
        // the template's dotted numbers would misread -0.5. The test expects the same position as
        // under the default culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            StartCustom();
            Near(new Vector3(0, -0.5f, 3), Find("Actor").transform.position);
        }
        finally
        {
            // Restored in finally so that a failed assertion cannot leave the process culture
            // changed for the tests that run afterwards.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void NormalHotspot_OpensAfterItsTimeAndPlaysEachInteractionAfterItsDelay()
    {
        StartCustom();
        BoxCollider collider = Find<BoxCollider>(Body + "/Trigger_idle_1");
        // Relative to StartCustom's end, the hotspot is still closed and opens within the next 0.5
        // s.
        Assert.False(collider.enabled);
        Engine.Run(0.5f);
        Assert.True(collider.enabled);

        Engine.Click(collider.gameObject);
        Engine.Run(0.3f);
        Engine.Click(collider.gameObject);
        // Each interaction fires after its own delay, timed from the first click. Both audio clips
        // have started by 0.5 s and the image appears by 0.8 s. The movie follows by 1.0 s and the
        // link by 1.2 s. By 1.4 s the wave clip plays and the collider is off.
        Engine.Run(0.2f);
        Assert.Null(SpriteOfWidth(5));
        Assert.Equal("voice.wav", Find<AudioSource>("Actor/AudioPlayer").clip.name);
        Assert.Equal("ding.wav", Find<AudioSource>("Actor/SoundPlayer").clip.name);
        Engine.Run(0.3f);
        Assert.NotNull(SpriteOfWidth(5));
        Assert.DoesNotContain("MoviePlayer.PlayMovie", Log);
        Engine.Run(0.2f);
        Assert.Contains("MoviePlayer.PlayMovie: movie.mp4", Log);
        Assert.Equal("movie.mp4", Find<MoviePlayer>("VideoPlane").Movies[0].MovieFile);
        Engine.Run(0.2f);
        Assert.Contains("Application.OpenURL: https://example.com/heart", Log);
        Assert.Equal("idle", ClipName("Actor/Model"));
        Engine.Run(0.2f);
        Assert.Equal("wave", ClipName("Actor/Model"));
        Assert.False(collider.enabled);
    }

    [Fact]
    public void SubHotspot_OpensItsMenuAndPlaysTheChosenInteraction()
    {
        StartCustom();
        // The two sub-hotspots have separate menus. The static s_CurrentSubTrigger holds the one
        // open menu, which the checks below rely on when opening a second menu closes the first.
        Transform menu = Find(Body + "/Trigger_idle_2/NodeParent").transform;
        Transform other = Find(Body + "/Head/Trigger_idle_3/NodeParent").transform;
        Click(Body + "/Trigger_idle_2");
        // An open menu scales its buttons to one and places them at x 1.2 in rows 0.4 apart.
        Near(Vector3.one, menu.Find("跳").localScale);
        Near(new Vector3(1.2f, 0.2f, 0), menu.Find("跳/Button").localPosition);
        Near(new Vector3(1.2f, -0.2f, 0), menu.Find("停/Button").localPosition);
        // Mathf.Repeat wraps the yaw difference into -180..180. A menu at 350° and a camera at 10°
        // give 350 - 10 + 180 = 520, which wraps to 160 and becomes -20 after subtracting 180,
        // rather than 340.
        Near(0, Mathf.Repeat(menu.eulerAngles.y - Camera.main.transform.eulerAngles.y + 180, 360) - 180);
        // The dianNode tween is stopped while its menu is open and runs again once the menu
        // closes.
        Assert.False(menu.Find("dianNode").GetComponent<TweenColor>().enabled);
        Assert.Same(menu.gameObject, SubTrigger.s_CurrentSubTrigger);

        Click(Body + "/Trigger_idle_2");
        Near(Vector3.zero, menu.Find("跳").localScale);
        Assert.True(menu.Find("dianNode").GetComponent<TweenColor>().enabled);

        // Opening the head hotspot closes the body menu, so only one menu shows at a time.
        Click(Body + "/Trigger_idle_2");
        Click(Body + "/Head/Trigger_idle_3");
        Near(Vector3.zero, menu.Find("跳").localScale);
        Near(Vector3.one, other.Find("叮").localScale);

        // Choosing a menu button closes that menu, clears the current one and plays the chosen
        // interaction. Its 5-pixel image is up 0.1 s later.
        Click(Body + "/Head/Trigger_idle_3/NodeParent/图/Button");
        Near(Vector3.zero, other.Find("图").localScale);
        Assert.Null(SubTrigger.s_CurrentSubTrigger);
        Engine.Run(0.1f);
        Assert.NotNull(SpriteOfWidth(5));
        Click(Body + "/Trigger_idle_2");
        Click(Body + "/Trigger_idle_2/NodeParent/跳/Button");
        Engine.Run(0.1f);
        Assert.Equal("jump", ClipName("Actor/Model"));

        // A menu hotspot closed while its open is pending stays closed.
        Actor.BackToIdle_Custom();
        Actor.PlayAnimation(AnimBackType.ToIdle, "wave");
        Engine.Run(0.2f);
        Assert.False(Find<BoxCollider>(Body + "/Trigger_idle_2").enabled);
        Assert.False(menu.Find("dianNode").gameObject.activeSelf);
    }

    [Fact]
    public void ReturnTypes_ToIdleToLoopAndToStop()
    {
        StartCustom();
        // ToIdle plays the clip once and falls back to idle within 1.5 s.
        Actor.PlayAnimation(AnimBackType.ToIdle, "wave");
        Engine.Run(1.5f);
        Assert.Equal("idle", ClipName("Actor/Model"));

        // ToLoop keeps repeating the clip instead of returning. The time check expects it to be
        // near the start of a pass again after a second.
        Actor.PlayAnimation(AnimBackType.ToLoop, "jump");
        Engine.Run(1f);
        Assert.Equal("jump", ClipName("Actor/Model"));
        Assert.True(Find<Animator>("Actor/Model").GetCurrentAnimatorStateInfo(0).normalizedTime < 0.2f);

        Actor.PlayAnimation(AnimBackType.ToStop, "stop");
        Engine.Run(1.5f);
        Assert.Equal("stop", ClipName("Actor/Model"));
        // ToStop holds the last frame, so the normalized time stays at exactly 1.
        Assert.Equal(1f, Find<Animator>("Actor/Model").GetCurrentAnimatorStateInfo(0).normalizedTime);
    }

    [Fact]
    public void ReturnToLast_ResumesTheInterruptedClipWithItsCues()
    {
        StartCustom();
        // The click comes 1.3 s into idle (0.1 s from StartCustom plus 1.2 s), after the idle
        // clip's narration, colour sweep, tag and image have started.
        Engine.Run(1.2f);
        Click(Body + "/Trigger_idle_0");
        Engine.Run(0.2f);
        Assert.Equal("talk", ClipName("Actor/Model"));
        GameObject lid = Find(Body + "/Lid");
        Transform tag = Find(Body + "/TagText_0").transform;
        // While talk plays, the idle cues are undone: the tag is at zero scale, the 6-pixel image
        // is gone and the narration is stopped.
        Near(Vector3.zero, tag.localScale);
        Assert.Null(SpriteOfWidth(6));
        Assert.False(Find<AudioSource>("Actor/AudioPlayer").isPlaying);

        Engine.Run(0.75f);
        Assert.Equal("idle", ClipName("Actor/Model"));
        // Seconds into the resumed idle clip, computed as clip length times normalized time. About
        // 1.35 means idle resumed near the 1.3 s where the click cut it off, not from zero.
        float idleTime = Find<Animator>("Actor/Model").GetCurrentAnimatorStateInfo(0).length * Find<Animator>("Actor/Model").GetCurrentAnimatorStateInfo(0).normalizedTime;
        Near(1.35f, idleTime, 0.05f);
        Near(Vector3.one, tag.localScale);
        AudioSource narration = Find<AudioSource>("Actor/AudioPlayer");
        Assert.True(narration.isPlaying);
        // The cues resume in step with that time. Narration that began 0.2 s into idle is at
        // idleTime - 0.2. The colour sweep begins at 0.6 s and spans 4 s, so its red is about
        // (1.35 - 0.6) / 4 ≈ 0.19.
        Near(idleTime - 0.2f, narration.time, 0.1f);
        Near((idleTime - 0.6f) / 4, Find<Renderer>(Body).material.color.r, 0.03f);
        Assert.NotNull(SpriteOfWidth(6));
        // After the return the lid stays hidden and Trigger_idle_0 accepts clicks again.
        Assert.False(lid.activeSelf);
        Assert.True(Find<BoxCollider>(Body + "/Trigger_idle_0").enabled);

        // A clip that played no narration or sound resumes with none.
        Actor.PlayAnimation(AnimBackType.ToLoop, "jump");
        Engine.Run(0.2f);
        Actor.PlayAnimation(AnimBackType.ToLast, "talk");
        Engine.Run(1f);
        Assert.Equal("jump", ClipName("Actor/Model"));
        Assert.DoesNotContain("播放音频ID越界", Log);
    }

    [Fact]
    public void ReturnToLast_WithNothingRecordedLogsAndStays()
    {
        StartCustom();
        // Clearing the recorded clips right after the switch leaves ToLast nothing to resume, so
        // the test expects a log line and talk to stay on.
        Actor.PlayAnimation(AnimBackType.ToLast, "talk");
        Avatar.ClearRecordedAnims();
        Engine.Run(1f);
        Assert.Contains("No Animator State Saved!", Log);
        Assert.Equal("talk", ClipName("Actor/Model"));
    }

    [Fact]
    public void Narration_NotLoopingWithTheAnimationPlaysOnceUntilReset()
    {
        StartCustom();
        // 0.4 s into idle, the idle narration is loaded on AudioPlayer, the same source that
        // hotspots use for their voice clips.
        Engine.Run(0.3f);
        AudioSource narration = Find<AudioSource>("Actor/AudioPlayer");
        Assert.Equal("narration", narration.clip.name);

        // A hotspot's narration outlives the idle one's countdown; its animation's return to idle
        // resets the idle narration.
        Engine.Run(1.1f);
        Click(Body + "/Trigger_idle_1");
        Engine.Run(0.9f);
        Assert.Equal("voice.wav", narration.clip.name);
        Assert.True(narration.isPlaying);
        Engine.Run(0.2f);
        // The wait goes by clip name rather than a fixed time, because the hotspot's wave clip
        // sets when idle returns.
        RunUntil(() => ClipName("Actor/Model") == "idle");
        Engine.Run(0.3f);
        Assert.Equal("narration", narration.clip.name);
        Assert.True(narration.isPlaying);

        // Four more seconds of looping idle do not restart the narration. It plays once per reset,
        // not once per loop.
        Engine.Run(4f);
        Assert.Equal("idle", ClipName("Actor/Model"));
        Assert.False(narration.isPlaying);
    }

    [Fact]
    public void PausedSound_ResumesAfterAnyPauseAndPlaysToItsEnd()
    {
        StartCustom();
        Engine.Run(0.3f);
        AudioSource sound = Find<AudioSource>("Actor/SoundPlayer");
        CustomAudioPlayer player = sound.GetComponent<CustomAudioPlayer>();
        Assert.True(sound.isPlaying);
        // The pause lasts a full second, longer than the rest of the clip, yet the clip must not
        // count as finished. Unpausing resumes it, and within 0.5 s it ends and its clip is
        // cleared.
        player.Pause();
        Engine.Run(1f);
        player.UnPause();
        Assert.True(sound.isPlaying);

        Engine.Run(0.5f);
        Assert.Null(sound.clip);
    }

    [Fact]
    public void MissingTemplateData_StopsTheLoadWithItsError()
    {
        // An empty temporary folder has no template data, so the load stops before a Model child
        // exists under Actor.
        Host.Start("custom", Directory.CreateTempSubdirectory().FullName);
        Engine.Run(1f);
        Assert.Contains("Error: Load Custom Templet Data Error", Log);
        Assert.Null(Find("Actor").transform.Find("Model"));
    }

    [Fact]
    public void FailedInteractionClipAndEntranceEffect_OnlyLog()
    {
        // A private copy lets the test delete one interaction clip and the whole born-effects
        // folder without touching the shared samples.
        string copy = CopyOfSamples("custom");
        File.Delete(Path.Combine(copy, "InteractionRes/Sound/ding.wav"));
        Directory.Delete(Path.Combine(copy, "BornEffects"), true);
        Host.Start("custom", copy);
        RunUntil(() => GameObject.Find("ActorParent") != null);
        Assert.Contains("Error: Load Audio Clip of Interaction is Error", Log);
        Assert.Contains("Error: Load Born Effect Error", Log);
        // The load goes on past both failures: the sub-hotspot is still built.
        Assert.NotNull(Actor.transform.Find("Model/Body/Trigger_idle_2").GetComponent<SubTrigger>());

        // The actor still shows and goes idle without its entrance.
        RunUntil(() => Log.Contains("AnimatoPlay:  idle"));
        Engine.Run(0.2f);
        Near(Vector3.one, Find("Actor").transform.localScale);
        Assert.Null(GameObject.Find("ActorParent"));
    }

    [Fact]
    public void HotspotAddedTwice_IsKeptOnce()
    {
        StartCustom();
        Trigger_Base hotspot = Find<CustomTemplet.BaseTrigger>(Body + "/Trigger_idle_1");
        // Adding an already registered hotspot logs and leaves the idle list at four entries.
        Actor.AddHotSpot("idle", hotspot);
        Assert.Contains("Have Added in The TriggerDic", Log);
        Assert.Equal(4, Field<Dictionary<string, List<Trigger_Base>>>(Avatar, "m_HotSpotDic")["idle"].Count);
    }
}

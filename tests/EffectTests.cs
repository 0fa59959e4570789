/*
 * Checks each model effect type from the sample bundles while it plays and after it stops, by
 * reading materials, animator states and particle systems on the actor's model. The PML courseware
 * is started on a knowledge point, and its effects are played and stopped by index. The custom
 * template's effects are started part-way with an index and a start time. Several tests run both
 * coursewares one after the other, which is why StartCustom searches only the log text written
 * after its own start.
 */
using CyriZo.Data;
using CyriZo.Effect;
using UnityEngine;
using Xunit;

/// <summary>
/// The model effects of the samples' bundles, played through the actor as the program plays them:
/// clip events and BaseActor.OnPlayEff/OnStopEff in the PML courseware, and the custom template's
/// OnPlayEff_Back (CustomEffectPlayer.Play_Back) for a start time.
/// </summary>
public class EffectTests : EngineTest
{
    /// <summary>
    /// Each property reads its courseware's singleton, so it is only valid after the matching
    /// start.
    /// </summary>
    static CyriZo.Player.BaseActor Pml { get { return NewKeJian.Manager.GameManager._Instance.Actor; } }
    static CustomTemplet.CustomActor Custom { get { return CustomTemplet.GameManager._Instance.m_Actor; } }

    /// <summary>The PML courseware playing knowledge point <paramref name="action"/>.</summary>
    static void PlayPml(int action)
    {
        Host.Start("pml", Samples("pml"));
        // One second lets the PML load finish before the point is played. The chosen point decides
        // what each effect index means: index 0 is the lid toggle under point 0 but the fan
        // animation under point 1.
        Engine.Run(1f);
        NewKeJian.Manager.GameManager._Instance.PlayAction(action);
    }

    void StartCustom()
    {
        // When a PML run came first, the log already holds an idle line. Searching from the mark
        // makes the wait see only the new one.
        int mark = Log.Length;
        Host.Start("custom", Samples("custom"));
        RunUntil(() => Log.IndexOf("AnimatoPlay:  idle", mark) >= 0);
    }

    static Material MaterialOf(string path) { return Find<Renderer>(path).material; }

    [Fact]
    public void ToggleEffect_SwitchesItsObjectOffAndBack()
    {
        PlayPml(0);
        // Effect 0 of point 0 toggles the lid: it is hidden while playing and back once stopped.
        Pml.OnPlayEff(0);
        Assert.Null(GameObject.Find("Actor/Model/Body/Lid"));
        Pml.OnStopEff(0);
        Assert.NotNull(GameObject.Find("Actor/Model/Body/Lid"));
    }

    [Fact]
    public void ChangeMatEffect_SwapsTheMaterialAndPutsItBack()
    {
        PlayPml(1);
        Pml.OnPlayEff(1);
        Assert.Equal("GlowMat", Find<Renderer>("Actor/Model/Body").sharedMaterial.name);
        Pml.OnStopEff(1);
        Assert.Equal("BodyMat", Find<Renderer>("Actor/Model/Body").sharedMaterial.name);
    }

    [Fact]
    public void ColorSwiperEffect_FollowsItsCurveAndStyleAndStopsAtTheFirstColour()
    {
        PlayPml(0);
        // 3.7 s into point 0 the core's red is near 0.75. Clearing the effects puts it back at the
        // first colour's red of 0.
        Engine.Run(1.2f + 2.5f);
        Near(0.75f, MaterialOf("Actor/Model/Body/Core").color.r, 0.03f);
        Pml.ClearEffects();
        Assert.Equal(0f, MaterialOf("Actor/Model/Body/Core").color.r);

        StartCustom();
        // The argument joins the effect index and a start time with an underscore. Starting at 2 s
        // puts the body's red at 0.5 at once, with no time run.
        Custom.OnPlayEff_Back("0_2.0000");
        Near(0.5f, MaterialOf("Actor/Model/Body").color.r);
    }

    [Fact]
    public void AnimEffect_PlaysItsAnimatorFromTheStartOrATimeAndStopsAtTheStart()
    {
        PlayPml(1);
        Pml.OnPlayEff(0);
        Engine.Run(0.4f);
        Animator fan = Find<Animator>("Actor/Model/Body/Fan");
        Assert.Equal("spin", fan.GetCurrentAnimatorClipInfo(0)[0].clip.name);
        // 0.4 s after the play, the fan's spin is at normalized time 0.2. Stopping sets it back to
        // 0 and freezes it with speed 0.
        Near(0.2f, fan.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.02f);
        Pml.OnStopEff(0);
        Assert.Equal(0f, fan.GetCurrentAnimatorStateInfo(0).normalizedTime);
        Assert.Equal(0f, fan.speed);

        StartCustom();
        Custom.OnPlayEff_Back("1_1.0000");
        Near(0.5f, Find<Animator>("Actor/Model/Body/Tail").GetCurrentAnimatorStateInfo(0).normalizedTime);
    }

    [Fact]
    public void ParticleEffect_PlaysAndStopsTheParticlesOfItsInstance()
    {
        PlayPml(1);
        Pml.OnPlayEff(2);
        // The particle effect plays an instance of its prefab under EffectPlayer. Stopping it also
        // stops the child Glow system and deactivates the instance.
        GameObject sparks = Find("Actor/EffectPlayer/Sparks(Clone)");
        Assert.True(sparks.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(sparks.transform.Find("Glow").GetComponent<ParticleSystem>().isPlaying);
        Pml.OnStopEff(2);
        Assert.False(sparks.transform.Find("Glow").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(sparks.activeSelf);
    }

    [Fact]
    public void TextureChangerEffect_BlendsEachPairAndStartsFromATime()
    {
        PlayPml(1);
        Pml.OnPlayEff(3);
        Engine.Run(0.5f);
        Material screen = MaterialOf("Actor/Model/Body/Screen");
        Assert.Equal("Tex0", screen.mainTexture.name);
        Assert.Equal("Tex1", screen.GetTexture("_Tex").name);
        // Half a second in, the screen blends from Tex0 toward Tex1 at progress 0.5. Two seconds
        // in, it blends toward Tex2 at 0.3. Stopping restores Tex0 with zero progress.
        Near(0.5f, screen.GetFloat("_Progress"), 0.04f);
        Engine.Run(1.5f);
        Assert.Equal("Tex2", screen.GetTexture("_Tex").name);
        Near(0.3f, screen.GetFloat("_Progress"), 0.04f);
        Pml.OnStopEff(3);
        Assert.Equal("Tex0", screen.mainTexture.name);
        Assert.Equal(0f, screen.GetFloat("_Progress"));

        // A looping effect with no pair to blend stays still.
        TextureChangeEffData single = ScriptableObject.CreateInstance<TextureChangeEffData>();
        // The path is relative to the Actor transform passed to Init, so it leaves out the Actor
        // prefix.
        single.m_TexChangeObjPath = "Model/Body/Screen";
        single.m_Textures = new Texture[] { screen.mainTexture };
        single.m_Duration = 1;
        single.m_IsLoop = true;
        single.Init(Find("Actor").transform).PlayEff();
        Engine.Run(0.3f);
        Assert.Equal(0f, screen.GetFloat("_Progress"));

        StartCustom();
        // Starting at 1.5 s shows Tex1 as the main texture at progress 0.5. After 0.3 s more the
        // progress has grown by 0.3 within the same pair.
        Custom.OnPlayEff_Back("2_1.5000");
        Material custom = MaterialOf("Actor/Model/Body/Screen");
        Assert.Equal("Tex1", custom.mainTexture.name);
        Near(0.5f, custom.GetFloat("_Progress"), 0.04f);
        Engine.Run(0.3f);
        Assert.Equal("Tex1", custom.mainTexture.name);
        Near(0.8f, custom.GetFloat("_Progress"), 0.04f);

        // Stopping a blend started from a time ends it.
        Custom.OnPlayEff_Back("2_0.5000");
        Custom.OnStopEff(2);
        Engine.Run(0.3f);
        Assert.Equal("Tex0", custom.mainTexture.name);
        Assert.Equal(0f, custom.GetFloat("_Progress"));
    }

    [Fact]
    public void UnknownEffectIndex_IsLogged()
    {
        PlayPml(0);
        // Point 0 has no effect 5, so the call only logs the animation name and the id.
        Pml.OnPlayEff(5);
        Assert.Contains("播放特效ID越界： 动画名anim1;    id: 5", Log);
    }

    [Fact]
    public void TextureChangerEffect_OnAMaterialWithoutItsProperties_DoesNothing()
    {
        PlayPml(0);
        // The body's plain material lacks the blend properties. Init logs the shader message, and
        // the played effect then changes nothing: no main texture appears and the progress stays
        // zero.
        TextureChangeEffData data = ScriptableObject.CreateInstance<TextureChangeEffData>();
        data.m_TexChangeObjPath = "Model/Body";
        data.m_Textures = new Texture[] { new Texture2D(2, 2), new Texture2D(2, 2) };
        data.m_Duration = 1;
        BaseEffect effect = data.Init(Find("Actor").transform);
        Assert.Contains("Wrong Shader Selected", Log);
        effect.PlayEff();
        Engine.Run(0.5f);
        Assert.Null(MaterialOf("Actor/Model/Body").mainTexture);
        Assert.Equal(0f, MaterialOf("Actor/Model/Body").GetFloat("_Progress"));
    }
}

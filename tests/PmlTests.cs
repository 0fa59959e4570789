/*
 * Drives the PML courseware through its UI. Tests press knowledge point buttons, playback controls
 * and model buttons by name and advance simulated time. They then assert on the actor's placement
 * and clip, audio sources, UI scales and texts, Time.timeScale and GameManager state. StartPml
 * gives the load one second, after which the home page shows and idle plays. Manager and Controls
 * look up the GameManager singleton and the page's KnowledgeButtonControl afresh on each use.
 */
using System.Collections.Generic;
using System.IO;
using Common;
using CyriZo.Data;
using CyriZo.Player;
using NewKeJian.UI;
using Others;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GameManager = NewKeJian.Manager.GameManager;

/// <summary>The PML courseware, started as the README starts it, on samples/pml.</summary>
public class PmlTests : EngineTest
{
    /// <summary>
    /// The rate text is also where the end-of-list tip appears, as the Next and Previous test
    /// shows.
    /// </summary>
    const string Page = "UICanvas/KnowledgePage/NewCourseWarePage";
    const string RateText = Page + "/Play_Ctrl/Rate/Text";

    static GameManager Manager { get { return GameManager._Instance; } }
    static KnowledgeButtonControl Controls { get { return Find<KnowledgeButtonControl>(Page); } }

    static void StartPml()
    {
        Host.Start("pml", Samples("pml"));
        Engine.Run(1f);
    }

    [Fact]
    public void Load_PutsTheModelUnderTheActorAndBuildsTheHomePage()
    {
        StartPml();
        Transform model = Find("Actor/Model").transform;
        Assert.NotNull(model.GetComponent<BaseAvatar>());
        Assert.NotNull(model.Find("Ground"));
        // Each word label gets a LookToCam and keeps a child with its own name. Tag texts start
        // hidden at zero scale.
        Transform word = model.Find("Text_Ctrl/Word_0/Text_0");
        Assert.NotNull(word.GetComponent<LookToCam>());
        Assert.Equal("Text_0", word.GetChild(0).name);
        Transform tagText = model.Find("Body/TagText_0");
        Assert.Equal("心室", tagText.GetComponentInChildren<TextMesh>().text);
        Near(Vector3.zero, tagText.localScale);
        Assert.NotNull(model.Find("Body/TagLine_0").GetComponentInChildren<ModelTagLine>());

        // The players are filled before any point plays: six effects, a 1.5 s narration for anim1,
        // a 0.5 s sound for anim3, a 6-pixel-wide image for anim1, and a 2 s BGM that is already
        // playing.
        Assert.Equal(6, Find<BaseEffectPlayer>("Actor/EffectPlayer").effects.Count);
        Assert.Equal(1.5f, Field<Dictionary<string, List<AudioClipData>>>(Find<BaseAudioPlayer>("Actor/AudioPlayer"), "m_AudioClipDatas")["anim1"][0].GetClip().length, 2);
        Assert.Equal(0.5f, Field<Dictionary<string, List<AudioClipData>>>(Find<BaseAudioPlayer>("Actor/SoundPlayer"), "m_AudioClipDatas")["anim3"][0].GetClip().length, 2);
        Assert.Equal(6, Field<Dictionary<string, List<UIImageData>>>(Find<BaseImagePlayer>("Actor/UIImgPlayer"), "m_UIImageDatas")["anim1"][0].GetTexture().width);
        Assert.Equal(2f, Find<AudioSource>("Actor/BGM").clip.length, 2);
        Assert.True(Find<AudioSource>("Actor/BGM").isPlaying);

        Transform content = Find("UICanvas/ZhiShiDianUIRoot/Panel_Left/Scroll/Content").transform;
        // The home list holds one button per knowledge point, in order. The model buttons and the
        // first item-bank button start hidden.
        Assert.Equal(new[] { "Button_0", "Button_1" }, new[] { content.GetChild(0).name, content.GetChild(1).name });
        Assert.Equal(8, content.GetChild(1).GetComponent<Image>().sprite.texture.width);
        Transform modelButtons = Find("ModelBtnPlayer").transform;
        Assert.Equal(2, modelButtons.childCount);
        Assert.False(modelButtons.GetChild(0).gameObject.activeSelf || modelButtons.GetChild(1).gameObject.activeSelf);
        Assert.False(Controls.itemBank_Btns[0].gameObject.activeSelf);

        Assert.Equal("idle", ClipName("Actor/Model"));
        Near(new Vector3(0, -0.5f, 3), Find("Actor").transform.localPosition);
        // Turning the ground off deactivates it, so GameObject.Find no longer sees it.
        Manager.Actor.ToggleModelGround(false);
        Assert.Null(GameObject.Find("Actor/Model/Ground"));

        // A list a little taller than its view scrolls end to end, each end freeing the other button.
        const string Panel = "UICanvas/ZhiShiDianUIRoot/Panel_Left";
        Find<RectTransform>(Panel + "/Scroll").sizeDelta = new Vector2(300, 200);
        // InitOthers runs again after the resize so the scroll buttons are set for the 200-high
        // view.
        Find<ZhiShiDianUIRoot>("UICanvas/ZhiShiDianUIRoot").InitOthers();
        Click(Panel + "/Button_Down");
        Click(Panel + "/Button_Up");
        Assert.True(Find<Button>(Panel + "/Button_Down").interactable);
    }

    [Fact]
    public void KnowledgePoint_PlaysItsAnimationsInOrderAndMovesToItsView()
    {
        StartPml();
        Click("Button_0");
        Engine.Run(0.5f);
        Assert.Equal("anim1", ClipName("Actor/Model"));
        // Playing a point slides the left panel from -470 to -940, locks the other point buttons
        // and moves the actor to the point's view at (0, 0, 2). anim1 gives way to anim2 by 3.5 s
        // and to idle by 5.5 s.
        Near(-940, Find("UICanvas/ZhiShiDianUIRoot/Panel_Left").transform.localPosition.x);
        Assert.False(Find<ZhiShiDianBtn>("Button_1").interactable);
        Near(new Vector3(0, 0, 2), Find("Actor").transform.localPosition);
        Assert.Null(GameObject.Find("SeePoint"));
        Engine.Run(3f);
        Assert.Equal("anim2", ClipName("Actor/Model"));
        Engine.Run(2f);
        Assert.Equal("idle", ClipName("Actor/Model"));

        // Point 1 has one viewpoint, so one view button is built with its label, and its angle is
        // kept as a string. The actor moves to (0.5, 0, 2).
        Manager.PlayAction(1);
        Engine.Run(0.1f);
        Transform views = Find(Page + "/SeePointSelect/ViewButtons").transform;
        Assert.Equal(1, views.childCount);
        Assert.Equal("视角1", views.GetChild(0).Find("Text").GetComponent<Text>().text);
        Assert.Equal("90.0000", views.GetChild(0).GetComponent<NewKeJian.Data.SeeViewData>().ViewPD.angle.y);
        Near(new Vector3(0.5f, 0, 2), Find("Actor").transform.localPosition);
    }

    [Fact]
    public void PlayPauseAndSpeed_FollowTheButtonsWithinTheSpeedSteps()
    {
        StartPml();
        Click("Button_0");
        Engine.Run(0.5f);
        Click("Play");
        // Pausing sets the time scale to 0, swaps the play sprite and hides the rate panel. A
        // second of simulated time then leaves the animator's normalized time unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(Controls.pause_Spr, Find<Image>("Play").sprite);
        Near(Vector3.zero, Find("Rate").transform.localScale);
        float frozen = Find<Animator>("Actor/Model").GetCurrentAnimatorStateInfo(0).normalizedTime;
        Engine.Run(1f);
        Assert.Equal(frozen, Find<Animator>("Actor/Model").GetCurrentAnimatorStateInfo(0).normalizedTime);
        Click("Play");
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(Controls.play_Spr, Find<Image>("Play").sprite);

        Click("Fast");
        Assert.Equal(2f, Time.timeScale);
        Assert.Equal("2x", Find<Text>(RateText).text);
        // From 2x, five more Fast clicks end at 8x, and nine Slow clicks from there end at 0.125x.
        // The test expects the speed to stop at both ends of its steps.
        for (int i = 0; i < 5; i++) Click("Fast");
        Assert.Equal(8f, Time.timeScale);
        for (int i = 0; i < 9; i++) Click("Slow");
        Assert.Equal(0.125f, Time.timeScale);
        Assert.Equal("0.125x", Find<Text>(RateText).text);
    }

    [Fact]
    public void NextAndPrevious_StepThroughPointsAndShowTheTipAtEitherEnd()
    {
        StartPml();
        Click("Button_0");
        Click("Fast");
        // Previous on the first point cannot step back, so the rate text shows the tip and returns
        // to the speed label after about a second.
        Click("Previous");
        Assert.Equal(Controls.tip, Find<Text>(RateText).text);
        Engine.Run(1.1f);
        Assert.Equal("2x", Find<Text>(RateText).text);

        // Next moves to point 1, plays anim3 and resets the speed to 1x. On the last point, Next
        // only shows the tip.
        Click("Next");
        Assert.Equal(1, Manager.m_CurrentActionIndex);
        Assert.Equal("anim3", ClipName("Actor/Model"));
        Assert.Equal(1f, Time.timeScale);
        Click("Next");
        Assert.Equal(Controls.tip, Find<Text>(RateText).text);
        Click("Previous");
        Assert.Equal(0, Manager.m_CurrentActionIndex);
        Assert.Equal("anim1", ClipName("Actor/Model"));
    }

    [Fact]
    public void VoiceAndBgmButtons_MuteTheirSourcesAndSwapTheirSprites()
    {
        StartPml();
        Click("Voice");
        Assert.True(Find<AudioSource>("Actor/AudioPlayer").mute);
        Assert.Same(Controls.m_Sprite_muteVoice, Find<Image>("Voice").sprite);
        Click("BGMBtn");
        Assert.True(Find<AudioSource>("Actor/BGM").mute);
        Assert.Same(Controls.m_Sprite_muteBGM, Find<Image>("BGMBtn").sprite);
        // Three seconds of muted BGM do not stop it; unmuting finds it still playing.
        Engine.Run(3f);
        Click("BGMBtn");
        Assert.False(Find<AudioSource>("Actor/BGM").mute);
        Assert.True(Find<AudioSource>("Actor/BGM").isPlaying);
        Click("Voice");
        Assert.False(Find<AudioSource>("Actor/AudioPlayer").mute);
        Assert.Same(Controls.m_Sprite_soundVoice, Find<Image>("Voice").sprite);
    }

    [Fact]
    public void ViewSelector_OpensAndMovesTheModelToTheChosenView()
    {
        StartPml();
        Manager.PlayAction(1);
        Engine.Run(0.1f);
        // For point 1, the switch button sits at y -200 and the first item-bank button at x 400.
        // The selector opens at unit scale and closes once a view is chosen, and the actor then
        // moves to (-0.5, 0.2, 3).
        Near(-200, Find<RectTransform>(Page + "/SwitchBtn").anchoredPosition.y);
        Near(400, Controls.itemBank_Btns[0].GetComponent<RectTransform>().anchoredPosition.x);
        Click("SeePoint");
        Near(Vector3.one, Find(Page + "/SeePointSelect").transform.localScale);
        Click(Page + "/SeePointSelect/ViewButtons/1");
        Near(Vector3.zero, Find(Page + "/SeePointSelect").transform.localScale);
        Engine.Run(0.1f);
        Near(new Vector3(-0.5f, 0.2f, 3), Find("Actor").transform.localPosition);
    }

    [Fact]
    public void PlayPanel_ShowsOnItsTriggerAndHidesAfterThreeIdleSeconds()
    {
        StartPml();
        Click("PlayCtrlTrigger");
        Engine.Run(1f);
        // Times from the trigger click: the panel is shown at 1 s and fully opaque at 2.5 s. It is
        // still shown at 4 s while the fade runs, and hidden with zero alpha at 5.1 s.
        Near(Vector3.one, Find("Play_Ctrl").transform.localScale);
        Engine.Run(1.5f);
        Assert.Equal(1f, Find<CanvasGroup>("Play_Ctrl").alpha);
        // The fade-out starts after three idle seconds and takes two.
        Engine.Run(1.5f);
        Near(Vector3.one, Find("Play_Ctrl").transform.localScale);
        Engine.Run(1.1f);
        Near(Vector3.zero, Find("Play_Ctrl").transform.localScale);
        Assert.Equal(0f, Find<CanvasGroup>("Play_Ctrl").alpha);
    }

    [Fact]
    public void BackHome_ShowsTheHomePageAtNormalSpeedInIdle()
    {
        StartPml();
        Click("Button_0");
        Click("Fast");
        Engine.Run(0.5f);
        Click("Home");
        Engine.Run(0.5f);
        // Home puts the panel back at -470, unlocks the point buttons and resets the speed to 1x.
        // It also returns the actor to idle at its home placement and sets the action index to -1.
        Near(-470, Find("UICanvas/ZhiShiDianUIRoot/Panel_Left").transform.localPosition.x);
        Assert.True(Find<ZhiShiDianBtn>("Button_0").interactable);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("1x", Find<Text>(RateText).text);
        Assert.Equal("idle", ClipName("Actor/Model"));
        Assert.Equal(-1, Manager.m_CurrentActionIndex);
        Near(new Vector3(0, -0.5f, 3), Find("Actor").transform.localPosition);
    }

    [Fact]
    public void ActionEnd_HoldsThePlayPanelAndPlayReplaysTheAction()
    {
        StartPml();
        Click("Button_1");
        // Point 1 ends between 2.8 s and 3.1 s. The end state shows the pause sprite, an empty
        // rate text and a hidden Fast button. It keeps the play panel up past the usual
        // three-second hide.
        Engine.Run(2.8f);
        Assert.False(Controls.isActionOverShow);
        Engine.Run(0.3f);
        Assert.True(Controls.isActionOverShow);
        Assert.Same(Controls.pause_Spr, Find<Image>("Play").sprite);
        Assert.Equal(string.Empty, Find<Text>(RateText).text);
        Near(Vector3.zero, Find("Fast").transform.localScale);
        Engine.Run(4f);
        Near(Vector3.one, Find("Play_Ctrl").transform.localScale);

        // Play at the end replays the same point at 1x and hides the panel. Going Home afterwards
        // clears the end state.
        Click("Play");
        Assert.Equal(1, Manager.m_CurrentActionIndex);
        Assert.Equal("anim3", ClipName("Actor/Model"));
        Near(Vector3.zero, Find("Play_Ctrl").transform.localScale);
        Assert.Same(Controls.play_Spr, Find<Image>("Play").sprite);
        Assert.Equal("1x", Find<Text>(RateText).text);

        Engine.Run(1f);
        Click("Home");
        Engine.Run(4f);
        Assert.False(Controls.isActionOverShow);
    }

    [Fact]
    public void ResetKnowPage_RestartsTheActionAtNormalSpeedFromItsView()
    {
        StartPml();
        Click("Button_0");
        Click("Fast");
        Engine.Run(0.5f);
        // Resetting mid-point restarts anim1 below 0.1 normalized time, drops 2x back to 1x and
        // returns the actor to the point's (0, 0, 2) view.
        Controls.Reset_KnowPage();
        Engine.Run(0.1f);
        Assert.Equal("anim1", ClipName("Actor/Model"));
        Assert.True(Find<Animator>("Actor/Model").GetCurrentAnimatorStateInfo(0).normalizedTime < 0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("1x", Find<Text>(RateText).text);
        Near(new Vector3(0, 0, 2), Find("Actor").transform.localPosition);
    }

    [Fact]
    public void ScreenChange_SwapsTheModelPositionOncePerChangeAndASaveHoldsIt()
    {
        StartPml();
        SetModelTransform placement = Find<SetModelTransform>("Actor");
        // Mode 2 moves the stored pos to (-0.5, 0, 3). A repeat call with the same mode leaves it
        // there rather than swapping it back.
        Manager.ResetHomePageModeTrans(2);
        Near(new Vector3(-0.5f, 0, 3), placement.pos);
        Manager.ResetHomePageModeTrans(2);
        Near(new Vector3(-0.5f, 0, 3), placement.pos);
        // A frame later the actor's transform still keeps the old place. It moves only after
        // SetModelTransformPos applies the stored pos. Mode 1 then restores the first pos.
        Engine.Frame();
        Near(new Vector3(0, -0.5f, 3), Find("Actor").transform.localPosition);
        Manager.SetModelTransformPos();
        Engine.Frame();
        Near(new Vector3(-0.5f, 0, 3), Find("Actor").transform.localPosition);
        Manager.ResetHomePageModeTrans(1);
        Near(new Vector3(0, -0.5f, 3), placement.pos);
    }

    [Fact]
    public void ClipEvents_PlayNarrationSoundImageWordTagEffectAndTheNextTrigger()
    {
        StartPml();
        Click("Button_0");
        // Clip event timeline from the click: narration1 by 0.3 s and the click sound by 0.5 s. By
        // 1.0 s the 6-pixel image has slid to x -440 with its line aimed at uiimgpoint_0, and the
        // tag is shown. The lid is gone by 1.3 s, and by 2.6 s all of it is undone, with the image
        // back at -640.
        Engine.Run(0.3f);
        AudioSource narration = Find<AudioSource>("Actor/AudioPlayer");
        Assert.True(narration.isPlaying);
        Assert.Equal("narration1", narration.clip.name);
        Engine.Run(0.2f);
        Assert.Equal("click", Find<AudioSource>("Actor/SoundPlayer").clip.name);

        Engine.Run(0.5f);
        Image image = Find<Image>("Image_Right");
        Assert.Equal(6, image.sprite.texture.width);
        Near(-440, image.transform.localPosition.x);
        Assert.Same(Find("Actor/Model/Body/uiimgpoint_0").transform, image.GetComponent<Line>().m_TargetTrans);
        Transform tagText = Find("Actor/Model/Body/TagText_0").transform;
        Near(Vector3.one, tagText.localScale);
        Assert.Equal(1f, tagText.parent.Find("TagLine_0").GetComponentInChildren<ModelTagLine>().m_LineScale);

        Engine.Run(0.3f);
        Assert.Null(GameObject.Find("Actor/Model/Body/Lid"));

        Engine.Run(1.3f);
        Near(Vector3.zero, tagText.localScale);
        Assert.Null(image.sprite);
        Near(-640, image.transform.localPosition.x);
        Assert.False(narration.isPlaying);
        // Once the narration has ended, playing audio 0 by hand does not restart it.
        // ResetPlayAction restarts the point, and the narration with it.
        Manager.Actor.OnPlayAudio(0);
        Assert.False(narration.isPlaying);

        Engine.Run(0.4f);
        Assert.Equal("anim2", ClipName("Actor/Model"));
        Manager.ResetPlayAction();
        Engine.Run(0.3f);
        Assert.True(narration.isPlaying);
    }

    [Fact]
    public void ModelButtons_OpenAfterTheirTimeAndRunTheirActions()
    {
        StartPml();
        // Recording starts before the run so each model-button press is saved. With speed at 2x,
        // the first button appears between 0.45 s and 0.55 s.
        RecordHelper.StartRecord(0);
        Click("Fast");
        Click("Button_0");
        Engine.Run(0.45f);
        Assert.Null(GameObject.Find("ModelBtn0"));
        Engine.Run(0.1f);
        Click("ModelBtn0");
        Engine.Run(0.1f);
        Assert.Equal("anim3", ClipName("Actor/Model"));
        Assert.Equal("narration3", Find<AudioSource>("Actor/AudioPlayer").clip.name);
        // Button 0 plays anim3 with narration3 and hides itself. Button 1 plays the material
        // effect and the click sound and stays shown.
        Assert.False(Find("ModelBtnPlayer").transform.Find("ModelBtn0").gameObject.activeSelf);

        Engine.Run(0.2f);
        Click("ModelBtn1");
        Engine.Run(0.1f);
        Assert.Equal("GlowMat", Find<Renderer>("Actor/Model/Body").sharedMaterial.name);
        Assert.Equal("click", Find<AudioSource>("Actor/SoundPlayer").clip.name);
        Assert.NotNull(GameObject.Find("ModelBtn1"));
        List<string> presses = RecordHelper.GetRecord().m_ModelBtnAct;
        RecordHelper.FinishRecord();
        // Each saved press holds a formatted number and the button index, joined by a comma.
        Assert.Equal(new[] { "0.000000,0", "0.000000,1" }, presses.ToArray());
    }

    [Fact]
    public void ScreenshotGestureAndMute_FollowTheirSwitches()
    {
        StartPml();
        // Hiding the UI removes the knowledge page at once, but the screenshot message is logged
        // only within the next 0.2 s.
        Manager.CloseOrShowUI(0);
        Assert.Null(GameObject.Find("KnowledgePage"));
        Assert.DoesNotContain("MsgCanDoScreenShot", Log);
        Engine.Run(0.2f);
        Assert.Contains("GameInteraction: MsgCanDoScreenShot", Log);
        Manager.CloseOrShowUI(1);
        Assert.NotNull(GameObject.Find("KnowledgePage"));

        Manager.CLoseOrOpenShouShi(false);
        Assert.False(Find<GestureControlForARGyro>("Actor").enabled);

        // ToggleAllMute returns true when it mutes. In mute mode, the unmuting toggle returns
        // false but leaves the listener volume at 0.
        Assert.True(Manager.ToggleAllMute());
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Manager.ToggleAllMute());
        Assert.Equal(1f, AudioListener.volume);
        GameGlobal.m_gamecontrol.isMuteMode = true;
        Manager.ToggleAllMute();
        Assert.False(Manager.ToggleAllMute());
        GameGlobal.m_gamecontrol.isMuteMode = false;
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void UIImages_TakeTheFreeSlotsOfTheirOrientationAndFollowAFlip()
    {
        StartPml();
        UIImageManager manager = Find<UIImageManager>("UIImageManager");
        Sprite[] sprites = new Sprite[5];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = Sprite.Create(new Texture2D(i + 1, 1), new Rect(0, 0, i + 1, 1), Vector2.zero);
            // Index -1 makes each image take a free slot for the current orientation, and it also
            // logs that index. Five images leave Image_Up_L empty.
            manager.ShowImg(sprites[i], -1, null);
        }
        Assert.Contains("UIImage Pos Index Error: -1", Log);
        Assert.Null(Find<Image>("Image_Up_L").sprite);

        // After the flip, the fourth image shows in Image_Up_L and a new image goes to
        // Image_Right_L.
        manager.ChangeScreen();
        Assert.Same(sprites[3], Find<Image>("Image_Up_L").sprite);
        manager.ShowImg(sprites[0], -1, null);
        Assert.Same(sprites[0], Find<Image>("Image_Right_L").sprite);
    }

    [Fact]
    public void MissingData_IsLoggedAndTheManagerGoesBackToIdle()
    {
        string empty = Directory.CreateTempSubdirectory().FullName;
        // With no config in the folder, the load logs its error and the manager stays at action
        // index -1.
        Host.Start("pml", empty);
        Engine.Run(0.5f);
        Assert.Contains("读取课件配置文件错误", Log);
        Assert.Equal(-1, Manager.m_CurrentActionIndex);
    }

    [Fact]
    public void BadActionIndex_IsLoggedAndIgnored()
    {
        StartPml();
        // Index 7 is past the two sample points, so it is logged, and neither the index nor the
        // idle clip changes.
        Manager.PlayAction(7);
        Engine.Run(0.1f);
        Assert.Contains("Not Correct ActionIndex: 7", Log);
        Assert.Equal(-1, Manager.m_CurrentActionIndex);
        Assert.Equal("idle", ClipName("Actor/Model"));
    }
}

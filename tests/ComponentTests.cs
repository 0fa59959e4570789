/*
 * xUnit tests that build scene objects by hand or start the host on the "pml" sample, then drive
 * frames, clicks, hovers and pointer-downs through Engine and assert on names, positions, colours
 * and listener counts. Each test sets its components up the way their public calls ask and checks
 * the result right after the step that should produce it. Timing tests lean on Engine.Run to
 * advance a given number of seconds and then check on both sides of a delay. The two tests that
 * call Host.Start must wait about a second before they touch the sample's objects.
 */
using System.IO;
using Common;
using NewKeJian.UI;
using Others;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Components that nothing in this version places, each set up the way its public calls ask.</summary>
public class ComponentTests : EngineTest
{
    /// <summary>
    /// The "MainCamera" tag is what lets UnityEngine.Camera.main find this object in the tests that
    /// use it.
    /// </summary>
    static GameObject Camera(Vector3 euler)
    {
        GameObject cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.eulerAngles = euler;
        return cam;
    }

    /// <summary>
    /// A 3×2 texture, so the sprite's rect width is 3, which CommonHelper_Rules checks.
    /// </summary>
    static Sprite Picture() { return CommonHelper.TexToSprite(new Texture2D(3, 2)); }

    [Fact]
    public void Briefs_LayOutTheirFilledEntriesCentred()
    {
        GameObject prefab = new GameObject("Brief", typeof(RectTransform), typeof(LayoutElement));
        prefab.GetComponent<LayoutElement>().minHeight = 50;
        prefab.GetComponent<LayoutElement>().preferredHeight = 100;
        new GameObject("Img", typeof(Image)).transform.SetParent(prefab.transform);
        new GameObject("Word", typeof(Text)).transform.SetParent(prefab.transform);
        new GameObject("Link").transform.SetParent(prefab.transform);
        GameObject column = new GameObject("Column", typeof(RectTransform), typeof(VerticalLayoutGroup));
        column.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 400);
        column.GetComponent<VerticalLayoutGroup>().spacing = 10;
        Briefs briefs = column.AddComponent<Briefs>();
        briefs.m_BriefPrefab = prefab;
        Sprite picture = Picture();
        // The middle entry has neither a sprite nor a word, so it stands for an unfilled entry
        // that must get no object.
        briefs.m_Briefs = new[] { new Briefs.Brief { m_BriefSprite = picture, m_BriefWord = "心脏" }, new Briefs.Brief(), new Briefs.Brief { m_BriefSprite = picture, m_BriefWord = "血管" } };

        briefs.InitBriefs();
        // Only the two filled entries become children, named after their index in m_Briefs, so
        // index 1 is missing from the names.
        Assert.Equal(new[] { "Brief_0", "Brief_2" }, new[] { column.transform.GetChild(0).name, column.transform.GetChild(1).name });
        // The two entries must sit symmetrically about the column's centre, +110 and −110 on y.
        Near(new Vector3(0, 110, 0), column.transform.GetChild(0).localPosition);
        Near(new Vector3(0, -110, 0), column.transform.GetChild(1).localPosition);
        Assert.Same(picture, briefs.m_Briefs[2].m_Img.sprite);
        Assert.Equal("血管", briefs.m_Briefs[2].m_Text.text);
        Assert.Equal("Link", briefs.m_Briefs[0].m_LinkPoint.name);
        // The unfilled entry gets no object, so its m_Obj stays null.
        Assert.Null(briefs.m_Briefs[1].m_Obj);
    }

    [Fact]
    public void LookToCam_FacesTheCamera()
    {
        GameObject cam = Camera(new Vector3(0, 30, 0));
        GameObject label = new GameObject("Label", typeof(LookToCam));
        Engine.Frame();
        // After one frame the label's forward must be the opposite of the camera's forward, here
        // for a camera turned 30° about y.
        Near(-(cam.transform.rotation * Vector3.forward), label.transform.rotation * Vector3.forward);
    }

    [Fact]
    public void ModelTagLine_DrawsFromItsPointToTheEdgeOfTheWordTag()
    {
        // Host.Start needs about a second before the sample's buttons and model exist, hence the
        // Run before the click.
        Host.Start("pml", Samples("pml"));
        Engine.Run(1f);
        Click("Button_0");
        Engine.Run(1f);
        LineRenderer line = Find("Actor/Model/Body/TagLine_0").GetComponentInChildren<LineRenderer>();
        Transform word = Find("Actor/Model/Body/TagText_0").transform.GetChild(0).GetChild(0);
        Vector3[] points = Field<Vector3[]>(line, "m_Positions");
        Assert.Equal(2, points.Length);
        Near(line.transform.position, points[0]);
        // The end point is taken into the word object's local space, where the tag is a rectangle
        // of half-width 0.6 and half-height 0.3.
        Vector3 edge = word.InverseTransformPoint(points[1]);
        // On the edge means |x| is 0.6 or |y| is 0.3, each within 1e-3.
        Assert.True(Mathf.Abs(Mathf.Abs(edge.x) - 0.6f) < 1e-3f || Mathf.Abs(Mathf.Abs(edge.y) - 0.3f) < 1e-3f, "not on the edge: " + edge.ToString("F3"));
        // Inside means neither |x| nor |y| may pass its half-size by more than 0.001.
        Assert.True(Mathf.Abs(edge.x) <= 0.601f && Mathf.Abs(edge.y) <= 0.301f);
    }

    [Fact]
    public void Line_TakesATargetAndTreatsItselfAsNone()
    {
        GameObject image = new GameObject("Image");
        Line line = image.AddComponent<Line>();
        Transform target = new GameObject("Target").transform;
        line.Toggle(target);
        Assert.True(line.enabled);
        Assert.Same(target, line.m_TargetTrans);
        // Passing the line's own transform counts as no target, so the line turns off and forgets
        // the earlier one.
        line.Toggle(image.transform);
        Assert.False(line.enabled);
        Assert.Null(line.m_TargetTrans);
    }

    [Fact]
    public void WaterMark_ShowsOnWakeAndFollowsShow()
    {
        GameObject mark = new GameObject("WaterMark");
        // The object starts inactive so that AddComponent does not wake WaterMark, and
        // SetActive(true) wakes it with the Image still disabled.
        mark.SetActive(false);
        mark.AddComponent<Image>().enabled = false;
        mark.AddComponent<WaterMark>();
        mark.SetActive(true);
        Assert.True(mark.GetComponent<Image>().enabled);
        WaterMark._Instance.Show(false);
        Assert.False(mark.GetComponent<Image>().enabled);
    }

    [Fact]
    public void CustomAndFullScreenButtons_RunTheirPointerActions()
    {
        GameObject hover = new GameObject("Hover", typeof(RectTransform));
        CustomButton custom = hover.AddComponent<CustomButton>();
        int enters = 0, exits = 0;
        custom.m_OnPointerEnterAction.AddListener(() => enters++);
        custom.m_OnPointerExitAction.AddListener(() => exits++);
        Engine.Hover(hover, true);
        // Once it is not interactable, the exit and the second enter must not reach the listeners,
        // so the counts stay at 1 and 0.
        custom.interactable = false;
        Engine.Hover(hover, false);
        Engine.Hover(hover, true);
        Assert.Equal(1, enters);
        Assert.Equal(0, exits);

        GameObject down = new GameObject("Down", typeof(RectTransform));
        FullScreenBtn full = down.AddComponent<FullScreenBtn>();
        int first = 0, second = 0;
        full.BindAction(() => first++);
        Engine.PointerDown(down);
        // Binding a second action replaces the first, so each of the two pointer-downs reaches
        // exactly one action.
        full.BindAction(() => second++);
        Engine.PointerDown(down);
        Assert.Equal(1, first);
        Assert.Equal(1, second);
    }

    [Fact]
    public void ZhiShiDianBtn_FadesItsModelPointInOnHoverAndOutOnExit()
    {
        Host.Start("pml", Samples("pml"));
        Engine.Run(1f);
        Transform point = Find("Actor/Model/Body/btnpoint_0/LinkPoint0").transform;
        // The point starts fully transparent, alpha 0, before any hover.
        Assert.Equal(0f, point.GetComponent<Renderer>().material.color.a);
        Engine.Hover(Find("Button_0"), true);
        Engine.Run(0.3f);
        float midway = point.GetComponent<Renderer>().material.color.a;
        // After 0.3 s of hover the fade is under way but not done, so alpha lies strictly between
        // 0 and 1.
        Assert.True(midway > 0 && midway < 1);
        Engine.Run(0.3f);
        // After 0.6 s in all it is fully opaque.
        Assert.Equal(1f, point.GetComponent<Renderer>().material.color.a);
        // The point's scale must follow its distance from the main camera: at 10 units it is 10 ×
        // 0.02 = 0.2.
        Near(Vector3.Distance(UnityEngine.Camera.main.transform.position, point.position) * 0.02f, point.localScale.x);
        Engine.Hover(Find("Button_0"), false);
        Engine.Run(0.3f);
        Assert.Equal(0f, point.GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void WebCam_ShowsTheStandInCameraOnItsObjectAndStopsWhenDestroyed()
    {
        GameObject screen = new GameObject("Screen", typeof(MeshRenderer));
        screen.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        GameObject holder = new GameObject("WebCam");
        webCamCtrl ctrl = holder.AddComponent<webCamCtrl>();
        ctrl.go = screen;
        Engine.Frame();
        // The host supplies one device under this name, and the control must pick it up in its
        // first frame.
        Assert.Equal("StandInCamera", ctrl.deviceName);
        WebCamTexture texture = (WebCamTexture)screen.GetComponent<MeshRenderer>().material.mainTexture;
        Assert.True(texture.isPlaying);
        Object.Destroy(holder);
        Engine.Frame();
        // Destroying the holder must stop the texture it started, once the end-of-frame destroy
        // has run.
        Assert.False(texture.isPlaying);
    }

    [Fact]
    public void LoadModel_InstancesTheMainAssetOfABundle()
    {
        test loader = new GameObject("Loader").AddComponent<test>();
        loader.StartCoroutine(loader.LoadModel("file://" + Path.Combine(Samples("pml"), "modeleffect.unity3d")));
        // At 0.9 s the bundle's model is not yet in the scene, and by 1.2 s an instance with an
        // Animator must be.
        Engine.Run(0.9f);
        Assert.Null(GameObject.Find("Model(Clone)"));
        Engine.Run(0.3f);
        Assert.NotNull(Find<Animator>("Model(Clone)"));
    }

    [Fact]
    public void BaseTrigger_OpensAfterItsDelayAndClicksOnlyWhileOpen()
    {
        GameObject parent = new GameObject("Part");
        parent.transform.position = new Vector3(1, 0, 0);
        BaseTrigger trigger = new GameObject("Hotspot").AddComponent<BaseTrigger>();
        int clicks = 0;
        trigger.Init(1f, new Vector3(0, 1, 0), Vector3.one * 2, parent.transform, () => clicks++);
        // Init places the trigger at its parent's position plus the offset: (1, 0, 0) + (0, 1, 0)
        // = (1, 1, 0).
        Near(new Vector3(1, 1, 0), trigger.transform.position);
        trigger.Open(0.5f);
        // With a 0.5 s delay a click at 0.4 s must be ignored and one at 0.6 s counted.
        Engine.Run(0.4f);
        Engine.Click(trigger.gameObject);
        Assert.Equal(0, clicks);
        Engine.Run(0.2f);
        Engine.Click(trigger.gameObject);
        Assert.Equal(1, clicks);

        trigger.Close();
        trigger.Open();
        // A close after reopening must cancel that opening, so no click counts even 1.5 s later.
        trigger.Close();
        Engine.Run(1.5f);
        Engine.Click(trigger.gameObject);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void ViewUrl_PrefixesEachAddress()
    {
        string before = ViewURL._Instance.m_DeleteViewUrl;
        // Init must put the given base in front of each stored address, here checked on the delete
        // address.
        ViewURL._Instance.Init("http://views.local/");
        Assert.Equal("http://views.local/" + before, ViewURL._Instance.m_DeleteViewUrl);
    }

    [Fact]
    public void CommonHelper_Rules()
    {
        // A null array counts as empty even with false as the second argument, but an empty one
        // does not.
        Assert.True(CommonHelper.IsArrayEmpty<int>(null, false));
        Assert.True(CommonHelper.IsArrayEmpty(new int[0]));
        Assert.False(CommonHelper.IsArrayEmpty(new int[0], false));
        Assert.Equal(2, CommonHelper.GetStringLength("ab"));
        // 'a' counts 1 and each of the two Chinese characters counts 2, giving 1 + 2 + 2 = 5.
        Assert.Equal(5, CommonHelper.GetStringLength("a心室"));
        Sprite sprite = Picture();
        Assert.Equal(3f, sprite.rect.width);
        Assert.False(CommonHelper.IsWWWCorrect(new WWW("file:///nowhere/missing.png"), "Missing: "));
        // A failed request must log an error that carries the given prefix.
        Assert.Contains("Error: Missing: ", Log);
        Assert.True(CommonHelper.IsWWWCorrect(new WWW("file://" + Path.Combine(Samples("pml"), "KeJianData.Nml"))));
    }
}

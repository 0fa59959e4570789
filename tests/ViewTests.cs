/*
 * Tests for saving, reading back and deleting custom and official views, for the default view of
 * each point, for the string forms these views use, for recording button presses, and for the
 * orbit camera that drags, zooms and glides between views. The shared strings ViewString and
 * RecordString feed both the fake server models built by View and the direct add calls. Rig loads
 * the scene and must run before any camera test, because CamRot.Init needs the Actor object that
 * the scene creates.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Common;
using NewKeJian;
using NewKeJian.Data;
using UnityEngine;
using Xunit;
using CustomViewData = NewKeJian.Data.SavedViewData.CustomViewData;
using ViewModel = NewKeJian.Data.ReceivedViewData.ViewModel;

/// <summary>Saved views, recording, the view picture and the orbit camera of the view-saving version.</summary>
public class ViewTests : EngineTest
{
    /// <summary>
    /// Holds angle (0,30,0), model distance -5, model position (0,0,1) and glide time 0.5, in the
    /// same order as the expected string that CurrentViewPointData gives.
    /// </summary>
    const string ViewString = "(0.0000,30.0000,0.0000)/-5.0000/(0.0000,0.0000,1.0000)/0.5";
    /// <summary>
    /// Holds elapsed time 1.5, action index 2 and two button entries written as "time,button",
    /// separated by a space.
    /// </summary>
    const string RecordString = "1.500000/2/0.250000,7 1.000000,3";

    static ViewModel View(int point, int view, bool official)
    {
        // The Id only has to be unique for each point and view, so point 0 with view 4 gives 4.
        return new ViewModel { Id = point * 10 + view, PointId = point, ViewId = view, ViewName = "v" + view, ViewData = ViewString, Offical = official ? 1 : 0, AnimationData = RecordString, PicUrl = "pic" };
    }

    static ViewPoint_KeJian Point(Vector3 angle, Vector3 pos, float dis, float time)
    {
        return new ViewPoint_KeJian(angle, pos, dis, time);
    }

    /// <summary>The PML scene with its camera on an orbit rig placed at the idle view.</summary>
    static CamRot Rig(Vector3 idleAngle)
    {
        Engine.LoadScene(Path.Combine(Host.Root(), "example", "pml.scene.json"));
        GameObject rig = new GameObject("CamRig");
        CamRot rot = rig.AddComponent<CamRot>();
        rot.m_RotSpeed = 100;
        rot.m_ZoomSpeed = 10;
        // Passing false keeps the camera's local values, and zeroing the position leaves Init to
        // set the camera's z from the idle distance.
        Camera.main.transform.SetParent(rig.transform, false);
        Camera.main.transform.localPosition = Vector3.zero;
        CameraViewData_KeJian data = new CameraViewData_KeJian();
        data.anglePosLimit.idleViewData = Point(idleAngle, new Vector3(0, 0, 1), -5, 0);
        // Pitch is clamped to ±60 and the model's x offset to ±1, and later tests check both
        // limits.
        data.anglePosLimit.angleRange = new AnglePosLimit_KeJian.FloatRange(-60, 60);
        data.anglePosLimit.posXRange = new AnglePosLimit_KeJian.FloatRange(-1, 1);
        rot.Init(Find("Actor").transform, data);
        return rot;
    }

    [Fact]
    public void SavedViews_LoadSortedSkipBadPointsAndKeepTheOfficialSlot()
    {
        SavedViewData saved = new SavedViewData(2);
        // Point 3 does not exist when only two points are made, so it is logged and skipped.
        saved.InitOfficialViewDatas(new[] { View(0, 1, true), View(3, 0, true) });
        Assert.Contains("NotCorrect ViewData Received: 3", Log);
        // Slot 0 is kept empty for the official inside view, so view 1 goes to index 1, and point
        // 1, which got no view, still has that one empty slot.
        Assert.Null(saved.m_OfficialViewDatas[0][0]);
        Assert.Equal(1, saved.m_OfficialViewDatas[0][1].m_ViewID);
        Assert.Null(saved.m_OfficialViewDatas[1].Single());

        saved.InitCustomViewDatas(new[] { View(0, 4, false), View(0, 2, false) });
        // The views are added as 4 then 2 and come back sorted by view id.
        Assert.Equal(new[] { 2, 4 }, saved.m_CustomViewDatas[0].Select(v => v.m_ViewID).ToArray());
        CustomViewData second = saved.m_CustomViewDatas[0][0];
        Assert.Equal("v2", second.m_ViewName);
        Assert.Equal(30f, second.m_ViewData.angle.GetVector().y);
        Assert.Equal(2, second.m_ReordData.m_ActionIndex);
    }

    [Fact]
    public void NextViewId_GrowsPerPointIsNeverReusedAndStopsAtTheLimit()
    {
        SavedViewData saved = new SavedViewData(2);
        saved.InitCustomViewDatas(new[] { View(0, 4, false) });
        Assert.Equal(5, saved.WillSaveViewIndex(0));
        Assert.Equal(0, saved.WillSaveViewIndex(1));
        saved.DeleteData(0, saved.m_CustomViewDatas[0][0]);
        // Deleting view 4 gives 6, not 4 or 5, so an id is never handed out again.
        Assert.Equal(6, saved.WillSaveViewIndex(0));
        for (int i = 0; i < GenelDefine.m_SavedViewLength; i++)
            saved.AddSavedViewData(i, 1, i, "v", RecordString, ViewString, null);
        Assert.Equal(-1, saved.WillSaveViewIndex(1));
    }

    [Fact]
    public void UserViews_AreAddedFromStringsRenamedAndDeletedButOfficialOnesStay()
    {
        SavedViewData saved = new SavedViewData(1);
        saved.InitOfficialViewDatas(new[] { View(0, 1, true) });
        CustomViewData added = saved.AddSavedViewData(7, 0, 3, "mine", RecordString, ViewString, null);
        Assert.Equal(-5f, (float)added.m_ViewData.camModelDis);
        Assert.Equal(new[] { "0.250000,7", "1.000000,3" }, added.m_ReordData.m_ModelBtnAct.ToArray());
        saved.ReNameViewData(added, "renamed");
        Assert.Equal("renamed", saved.m_CustomViewDatas[0][0].m_ViewName);

        // An official view cannot be deleted, so the call only logs "point_view" and leaves the
        // null slot and view 1 in place.
        saved.DeleteData(0, saved.m_OfficialViewDatas[0][1]);
        Assert.Contains("Not Correct SavedView Index: 0_1", Log);
        Assert.Equal(2, saved.m_OfficialViewDatas[0].Count);
        saved.DeleteData(0, added);
        Assert.Empty(saved.m_CustomViewDatas[0]);
    }

    [Fact]
    public void DefaultViews_AreWrittenAndReadBackAsOneString()
    {
        SavedViewData saved = new SavedViewData(3);
        saved.SetDefuleViewData(new CustomViewData(1, 0, 0, "a", true, null, null, (Texture2D)null));
        string defaults = saved.SetDefuleViewData(saved.AddSavedViewData(2, 2, 3, "b", RecordString, ViewString, null));
        // The string holds one entry per point, with ';' between them, so three points give three
        // entries.
        Assert.Equal("Official 0;;Custom 3", defaults);

        saved.InitDefultViewDatas(defaults.Split(';'));
        Assert.Equal(SavedViewData.ViewDataType.Official, saved.m_DefViewData[1].m_DataType);
        Assert.Equal(0, saved.m_DefViewData[1].m_ViewID);
        Assert.Equal("b", saved.GetDefViewData(2).m_ViewName);

        // A point with no default falls back to its official view, none until it is made.
        SavedViewData fresh = new SavedViewData(1);
        fresh.InitOfficialViewDatas(new[] { View(0, 1, true) });
        Assert.Null(fresh.GetDefViewData(0));
    }

    [Fact]
    public void StringForms_ReadBackThroughConvert()
    {
        // The forms hold dotted numbers whatever the machine's culture.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so it would break any form that relied on the
        // current culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            ViewPoint_KeJian view = ViewPoint_KeJian.Convert(ViewString);
            Assert.Equal(ViewString, view.ToString());
            CustomViewData.RecordData record = CustomViewData.RecordData.Convert(RecordString);
            Assert.Equal(RecordString, record.ToString());
            // A trailing '/' with nothing after it gives an empty button list rather than one
            // empty entry.
            Assert.Empty(CustomViewData.RecordData.Convert("0.000000/1/").m_ModelBtnAct);
            Assert.Equal("Custom 3", SavedViewData.DefultViewData.Convert("Custom 3").ToString());
            CustomViewData data = CustomViewData.Convert(View(1, 2, false));
            // The fields come in this order: point, view, name, official flag, view string, record
            // string, and then an empty last field.
            Assert.Equal("1;2;v2;False;" + ViewString + ";" + RecordString + ";", data.ToString());
            // The trigger is stamped with the record's own time of 1.5, and it is added after the
            // two existing entries.
            record.RecordModelBtnTrig(1);
            Assert.Equal("1.500000,1", record.m_ModelBtnAct[2]);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void Recording_CountsTimeWhileOnRecordsModelButtonsAndHandsOutACopy()
    {
        Host.Start("pml", Samples("pml"));
        Engine.Run(1f);
        ModelBtnActPlayer_KeJian buttons = Find<ModelBtnActPlayer_KeJian>("ModelBtnPlayer");
        RecordHelper.StartRecord(1);
        RecordHelper.OnRecord(0.25f);
        buttons.Play(1);
        // The later OnRecord call leaves this copy at 0.25 while the live record goes on to 0.75,
        // so GetRecord must return a copy and not the live object.
        CustomViewData.RecordData copy = RecordHelper.GetRecord();
        RecordHelper.OnRecord(0.5f);
        Assert.Equal("0.250000/1/0.250000,1", copy.ToString());
        Assert.Equal("0.750000/1/0.250000,1", RecordHelper.GetRecord().ToString());
        RecordHelper.FinishRecord();
        // These calls come after FinishRecord and nothing is asserted, so they only have to run
        // without failing when recording is off.
        RecordHelper.OnRecord(1f);
        buttons.Play(0);
    }

    [Fact]
    public void InsideView_IsMadeOnceWithTheRecordAndAPictureOfAThirdOfTheScreen()
    {
        CamRot rot = Rig(Vector3.zero);
        string before = rot.CurrentViewPointData.ToString();
        SavedViewData saved = new SavedViewData(1);
        saved.InitOfficialViewDatas(new ViewModel[0]);
        RecordHelper.StartRecord(3);
        saved.SetInsideView(0, Point(new Vector3(0, 90, 0), new Vector3(0, 0, 2), -3, 0));
        RecordHelper.FinishRecord();

        CustomViewData inside = saved.m_OfficialViewDatas[0][0];
        Assert.True(inside.m_IsOffical);
        Assert.Equal("官方视角", inside.m_ViewName);
        Assert.Equal(3, inside.m_ReordData.m_ActionIndex);
        // The picture is made at a third of the screen in each direction, and RenderTexture.active
        // must be restored to null afterwards.
        Assert.Equal(Screen.width / 3, inside.m_Picture.width);
        Assert.Equal(Screen.height / 3, inside.m_Picture.height);
        Assert.Null(RenderTexture.active);
        // The camera is taken to the inside view for the picture and must come back exactly to
        // where it was.
        Assert.Equal(before, rot.CurrentViewPointData.ToString());
        Texture2D decoded = CustomViewData.DeCodeTexString(inside.m_PictureCode);
        Assert.Equal(inside.m_PictureBytes, decoded.EncodeToPNG());

        // The second call must not replace the slot; the same object stays even though the view
        // given is different.
        saved.SetInsideView(0, Point(Vector3.zero, Vector3.zero, -1, 0));
        Assert.Same(inside, saved.m_OfficialViewDatas[0][0]);
    }

    [Fact]
    public void OrbitCamera_RotatesWithPitchClampedAndYawFree()
    {
        CamRot rot = Rig(new Vector3(10, 20, 0));
        Near(new Vector3(10, 20, 0), rot.transform.localEulerAngles);
        Near(new Vector3(0, 0, -5), Camera.main.transform.localPosition);
        Near(new Vector3(0, 0, 1), Find("Actor").transform.localPosition);
        Engine.SetMouse(Vector3.zero, 0, -1, 30, -60);
        Engine.Run(1f);
        Assert.Equal(60f, rot.transform.localEulerAngles.x, 2);
        // 30 units at rotate speed 100 over one second add 3000°, so 20 + 3000 = 3020 wraps to
        // 140. Meanwhile the pitch input of -60 drives the pitch up to its +60 clamp.
        Near(Mathf.Repeat(20 + 30 * 100, 360), rot.transform.localEulerAngles.y, 0.5f);
        Engine.SetMouse(Vector3.zero, -1, 0);
        Engine.Run(0.5f);
        Near(Mathf.Repeat(20 + 30 * 100, 360), rot.transform.localEulerAngles.y, 0.5f);

        // A glide that ends at a negative pitch keeps it when the next drag starts.
        rot.SetPosition(Point(new Vector3(-10, 20, 0), new Vector3(0, 0, 1), -5, 0.2f));
        Engine.Run(0.5f);
        Engine.SetMouse(Vector3.zero, 0, -1, 1, 0);
        Engine.Frame();
        // Euler angles are reported in 0–360, so a pitch of -10 that is kept reads as 350.
        Near(350, rot.transform.localEulerAngles.x, 0.01f);
    }

    [Fact]
    public void OrbitCamera_RightDragMovesTheModelWithinItsRangesAndTheWheelZooms()
    {
        Rig(Vector3.zero);
        Vector3 center = new Vector3(640, 360, 0);
        Engine.SetMouse(center, 1);
        Engine.Frame();
        // 640 pixels pushes x past its range of ±1, so it is clamped to 1. For y, 72 of the 360
        // pixels above the centre is 0.2, taken of the view's half height 6·tan30° at a depth of
        // 6, which is the distance from the camera at z -5 to the model at z 1.
        Engine.SetMouse(center + new Vector3(640, 72, 0));
        Engine.Frame();
        Vector3 model = Find("Actor").transform.localPosition;
        Assert.Equal(1f, model.x);
        Near(0.2f * 6 * (float)System.Math.Tan(System.Math.PI / 6), model.y);
        Engine.SetMouse(center, -1, 1);
        Engine.Frame();

        Engine.SetMouse(center, -1, -1, 0, 0, 0.6f);
        Engine.Run(0.1f);
        Engine.SetMouse(center);
        Engine.Run(0.1f);
        // Three steps of wheel 0.6 × zoom speed 10 / 30 move the camera 0.6 in total, from -5 to
        // -4.4.
        Near(-5 + 3 * 0.6f * 10 / 30, Camera.main.transform.localPosition.z);
    }

    [Fact]
    public void OrbitCamera_GlidesToAViewWithTheUsersControlOffUntilItArrives()
    {
        CamRot rot = Rig(Vector3.zero);
        rot.SetPosition(Point(new Vector3(0, 90, 0), new Vector3(0, 0, 2), -3, 1));
        Engine.Run(0.5f);
        Engine.SetMouse(Vector3.zero, 0, -1, 0, -60);
        Engine.Run(0.3f);
        float midway = Camera.main.transform.localPosition.z;
        // Halfway through the one-second glide the camera lies between -5 and -3, and the drag
        // made during the glide must leave the pitch at 0.
        Assert.True(midway < -3 && midway > -5);
        Assert.Equal(0f, rot.transform.localEulerAngles.x, 2);
        Engine.SetMouse(Vector3.zero, -1, 0);
        Engine.Run(0.5f);
        // Once the glide arrives, the stored glide time reads 0.
        Assert.Equal("(0.0000,90.0000,0.0000)/-3.0000/(0.0000,0.0000,2.0000)/0", rot.CurrentViewPointData.ToString());

        rot.ZoomAction(1);
        Engine.Run(0.3f);
        // Zooming in by 1 moves the camera from -3 to -2, and dragging right after that must reach
        // the +60 clamp, so control is back.
        Near(-2, Camera.main.transform.localPosition.z);
        Engine.SetMouse(Vector3.zero, 0, -1, 0, -60);
        Engine.Frame();
        Assert.Equal(60f, rot.transform.localEulerAngles.x, 2);
    }
}

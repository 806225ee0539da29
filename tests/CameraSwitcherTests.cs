using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraSwitcherTests
{
    // The player view in play mode, run until the scene's data is in (the skin, and so the icons, come with it).
    static CameraAngleSwitcher Play()
    {
        Scene.Load("player", "kService.dataFolder=" + Scene.DataFolder, Scene.Offline);
        for (int i = 0; i < 100 && !kService.service.ready; i++) { WWW.WaitForPending(2000); PlayerLoop.Frame(); }
        Assert.True(kService.service.ready);
        PlayerLoop.Frame();
        return Scene.Get<CameraAngleSwitcher>("AngleSwitcher");
    }

    static string[] Names(CameraAngleSwitcherGroupData group) { return group.cameraData.Select(c => c.name).ToArray(); }

    static kCameraControl AddCamera(string name, Vector3 position, int cullingMask)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<Camera>().cullingMask = cullingMask;
        var control = go.AddComponent<kCameraOrbit>();
        control.target = PlayerLoop.FindPath("Cameras/Target", true).transform;
        return control;
    }

    [Fact]
    public void InEditModeGroupsTheCamerasByCullingMaskAndOrdersEachGroupByNearestAngle()
    {
        try
        {
            Scene.Load("player", "UnityEngine.Application.isPlaying=false", "CameraAngleSwitcher.groupData=[]", Scene.Offline);
            // a second group of three at known angles, listed out of order: south (0°), north (180°), east (90°)
            var manager = Scene.Get<kCameraManager>("Service");
            manager.cameras = manager.cameras.Concat(new[] { AddCamera("North Top", new Vector3(0, 80, 1), 1), AddCamera("East Top", new Vector3(1, 80, 0), 1) }).ToArray();
            PlayerLoop.Frames(4);
            var switcher = Scene.Get<CameraAngleSwitcher>("AngleSwitcher");
            Assert.Equal(2, switcher.groupData.Length);
            Assert.Equal(new[] { "Main Camera", "Back Camera", "Side Camera", "Corner Camera" }, Names(switcher.groupData[0]));
            Assert.Equal(new[] { 0, 3, 2, 1 }, switcher.groupData[0].switchOrder);
            Assert.Equal("Main Camera", switcher.groupData[0].name);
            Assert.Equal(new[] { "Top Camera", "North Top", "East Top" }, Names(switcher.groupData[1]));
            Assert.Equal(new[] { 0, 2, 1 }, switcher.groupData[1].switchOrder);
            Assert.Equal(0, switcher.groupIndex);

            // a camera that already heads a group is not added again
            switcher.AddCameraToGroup(manager.cameras[0]);
            Assert.Equal(2, switcher.groupData.Length);
            Assert.Equal(4, switcher.groupData[0].cameraData.Length);
        }
        finally { Application.isPlaying = true; }
    }

    [Fact]
    public void InPlayModeTracksTheCurrentCameraMarksTheClosestAndFadesBetweenGroups()
    {
        var switcher = Play();
        var group = switcher.groupData[0];
        Assert.Equal(0, switcher.groupIndex);
        Assert.Equal(0, group.switchOrderIndex);
        Assert.Equal(new[] { -1f, 180f, 90f, 45f }, group.cameraData.Select(c => Mathf.Round(c.GetCurrentAngle())).ToArray());
        Assert.Equal(new[] { "Main Camera", "Back Camera", "Side Camera", "Corner Camera*" }, Names(group));

        var links = Scene.Get<CameraLinkManager>("AngleSwitcher");
        links.SwitchCamera("No Camera");
        Assert.Null(k.cameraManager.GetCurrentTransition());
        Assert.Contains(PlayerLoop.LogLines, l => l.Contains("no camera No Camera"));

        // to the other group: the bar fades out while the transition runs, then shows the one-camera group
        Event.current = new Event { type = EventType.Repaint };
        switcher.OnGUI();
        Assert.True(GUI.color.a > 0.9f);
        links.SwitchCamera("Top Camera");
        PlayerLoop.Frames(20);
        Event.current = new Event { type = EventType.Repaint };
        switcher.OnGUI();
        Assert.True(GUI.color.a < 0.1f);
        Assert.Equal(0, switcher.groupIndex);
        PlayerLoop.Frames(60);
        Assert.Equal("Top Camera", k.cameraManager.GetCurrentCamera().name);
        Assert.Equal(1, switcher.groupIndex);
        Assert.Equal(0f, switcher.groupData[1].switchSlider);
        var boxes = GUIHost.Controls.Where(c => c.Owner == "CameraAngleSwitcher").ToList();
        Assert.Equal(2, boxes.Count);
        Assert.Equal(new Rect(630, 695, 20, 20), boxes[1].Rect);
        Assert.Contains("Enabled", boxes[1].Text);

        GUIHost.Click(new Vector2(640, 705));
        PlayerLoop.Frame();
        Assert.Null(k.cameraManager.GetCurrentTransition());
        Assert.Equal(0f, switcher.groupData[1].switchSlider);
    }

    [Fact]
    public void TheBarsIconsSwitchTheCameraOnAPressAndADragMovesTheSlider()
    {
        var switcher = Play();
        var boxes = GUIHost.Controls.Where(c => c.Owner == "CameraAngleSwitcher").ToList();
        Assert.Equal(5, boxes.Count);
        Assert.Equal(new Rect(592.5f, 695, 95, 25), boxes[0].Rect);
        Assert.Equal(new[] { 592.5f, 617.5f, 642.5f, 667.5f }, boxes.Skip(1).Select(b => b.Rect.x).ToArray());
        Assert.Equal(new[] { true, false, false, false }, boxes.Skip(1).Select(b => b.Text.Contains("Enabled")).ToArray());

        // the last icon in the order is the Back Camera
        GUIHost.Click(new Vector2(677, 705));
        PlayerLoop.Frame();
        Assert.Equal("Back Camera", k.cameraManager.GetCurrentTransition().toCamera.name);
        PlayerLoop.Frames(60);
        Assert.Equal("Back Camera", k.cameraManager.GetCurrentCamera().name);
        var group = switcher.groupData[0];
        Assert.Equal(3, group.switchOrderIndex);
        Assert.Equal(1f, group.switchSlider, 3);
        Assert.Equal("Side Camera*", group.cameraData[2].name);
        Assert.Equal(-1f, group.cameraData[1].GetCurrentAngle());

        // mouse down on the bar, then a drag to a little past the second icon's centre: the slider and the marked icon follow
        Event.current = new Event { type = EventType.MouseDown, mousePosition = new Vector2(600, 705) };
        switcher.OnGUI();
        Event.current = new Event { type = EventType.MouseDrag, mousePosition = new Vector2(630, 705) };
        switcher.OnGUI();
        Assert.Equal(27.5f / 75, group.switchSlider, 4);
        PlayerLoop.Frame();
        Assert.Equal(1, group.switchOrderIndex);
        Assert.Equal(1f / 3, group.desiredSwitchSlider, 4);
        Assert.Contains("Enabled", GUIHost.Controls.Where(c => c.Owner == "CameraAngleSwitcher").ElementAt(2).Text);
        Assert.Null(k.cameraManager.GetCurrentTransition());
    }
}

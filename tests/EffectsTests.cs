using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsTests
{
    static Material Mat(string path, int i = 0) { return Scene.Get<Renderer>(path).materials[i]; }
    static GameObject Go(string path) { return PlayerLoop.FindPath(path, true); }

    [Fact]
    public void AniMatWritesColourTextureScaleOffsetAndFloatFromItsCurvesEachUpdate()
    {
        Scene.Load("effects");
        PlayerLoop.Frame();
        Assert.Equal(new Color(1f, 0.5f, 0f, 0.25f), Mat("AniMat").color);
        Assert.Equal(new Vector2(2f, 3f), Mat("AniMat", 1).GetTextureScale("_MainTex"));
        Assert.Equal(new Vector2(0.5f, 0.25f), Mat("AniMat", 1).GetTextureOffset("_MainTex"));
        Assert.Equal(0.8f, Mat("AniMat", 1).GetFloat("_Glossiness"));
        Scene.Get<AniMat>("AniMat").AniMatCurve00 = new Vector4(0f, 1f, 0f, 1f);
        PlayerLoop.Frame();
        Assert.Equal(new Color(0f, 1f, 0f, 1f), Mat("AniMat").color);
    }

    [Fact]
    public void AniMatModesKeepTheOtherPartsAndItemsCanBeDisabledOrRemoved()
    {
        Scene.Load("effects");
        var ani = Scene.Get<AniMat>("AniMat");
        Mat("AniMat").color = new Color(0.1f, 0.2f, 0.3f, 0.4f);
        var items = ani.AniMatCurveControlItems;
        items[0].materialPropertyTypeActiveItem = 1;
        items[1].materialPropertyTypeActiveItem = 4;
        items[2].AniMatCurveEnabled = false;
        PlayerLoop.Frame();
        Assert.Equal(new Color(1f, 0.5f, 0f, 0.4f), Mat("AniMat").color);
        Assert.Equal(new Vector2(2f, 3f), Mat("AniMat", 1).GetTextureScale("_MainTex"));
        Assert.Equal(Vector2.zero, Mat("AniMat", 1).GetTextureOffset("_MainTex"));
        Assert.False(Mat("AniMat", 1).HasProperty("_Glossiness"));

        items[0].materialPropertyTypeActiveItem = 2;
        items[1].materialPropertyTypeActiveItem = 5;
        ani.AniMatCurve00 = new Vector4(0f, 0f, 0f, 0.9f);
        PlayerLoop.Frame();
        Assert.Equal(new Color(1f, 0.5f, 0f, 0.9f), Mat("AniMat").color);
        Assert.Equal(new Vector2(0.5f, 0.25f), Mat("AniMat", 1).GetTextureOffset("_MainTex"));

        ani.RemoveItemFromList(1);
        Assert.Equal(new[] { items[0], items[2] }, ani.AniMatCurveControlItems);
    }

    [Fact]
    public void LerpColorFollowsTheDistanceClampedToItsRange()
    {
        Scene.Load("effects");
        PlayerLoop.Frame();
        Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 1f), Mat("DistanceColor").color);
        Go("DistanceColor/B").transform.position = new Vector3(0f, 30f, 0f);
        PlayerLoop.Frame();
        Assert.Equal(Color.white, Mat("DistanceColor").color);
    }

    [Fact]
    public void MegaLerpBlendsTheTwoMapsAroundThePhaseClampedToTheSequence()
    {
        Scene.Load("effects");
        PlayerLoop.Frame();
        var shared = Scene.Get<Renderer>("MegaLerp").sharedMaterial;
        Assert.Equal("rock", shared.GetTexture("_Texture1").name);
        Assert.Equal("snow", shared.GetTexture("_Texture2").name);
        Assert.Equal("snow_n", shared.GetTexture("_BumpMap2").name);
        Assert.Equal(0.25f, shared.GetFloat("_Blend"));
        var mega = Scene.Get<MegaLerp>("MegaLerp");
        mega.lerpPhase = 7f;
        PlayerLoop.Frame();
        Assert.Equal(3f, mega.lerpPhase);
        Assert.Equal("snow", shared.GetTexture("_Texture1").name);
        Assert.Equal(0f, shared.GetFloat("_Blend"));
    }

    [Fact]
    public void AddParticlesAddsTheLegacyParticleComponentsAndRemovesItself()
    {
        Scene.Load("effects");
        PlayerLoop.Frame();
        var go = Go("AddParticles");
        Assert.NotNull(go.GetComponent<EllipsoidParticleEmitter>());
        Assert.NotNull(go.GetComponent<ParticleAnimator>());
        Assert.NotNull(go.GetComponent<ParticleRenderer>());
        Assert.Null(go.GetComponent<RenderlabAddParticles>());
    }

    [Fact]
    public void MeshParticlesDrawTheMeshAtEachParticleInPlaceOfTheRenderer()
    {
        Scene.Load("effects");
        PlayerLoop.Frame();
        var renderer = Scene.Get<ParticleRenderer>("MeshParticles");
        Assert.False(renderer.enabled);
        var draws = Graphics.MeshDraws.Where(d => d.frame == Time.frameCount).ToList();
        Assert.Equal(2, draws.Count);
        Assert.Equal("Pebble", draws[0].mesh.name);
        Assert.Equal("Stone", draws[0].material.name);
        Assert.Equal(new Vector3(1f, 2f, 0f), draws[1].matrix.MultiplyPoint3x4(Vector3.zero));
        Assert.Equal(2f, draws[1].matrix.MultiplyVector(Vector3.right).magnitude, 4);
        Assert.Equal(1f, draws[0].matrix.MultiplyVector(Vector3.right).magnitude, 4);
        Scene.Get<RenderlabMeshParticles>("MeshParticles").enabled = false;
        Assert.True(renderer.enabled);
    }

    [Fact]
    public void RepaintVertexColorsFillsOwnChildAndSkinnedMeshes()
    {
        Scene.Load("effects");
        var red = new Color(1f, 0f, 0f, 1f);
        PlayerLoop.Frame();
        Assert.Equal(Enumerable.Repeat(red, 4), Scene.Get<MeshFilter>("VertexColors").mesh.colors);
        Assert.Equal(Enumerable.Repeat(red, 3), Scene.Get<MeshFilter>("VertexColors/Leaf").mesh.colors);
        Assert.Equal(Enumerable.Repeat(red, 2), Scene.Get<SkinnedMeshRenderer>("VertexColors/Skin").sharedMesh.colors);

        Scene.Load("effects", "RenderlabRepaintVertexColors.onlyThisMesh=true");
        PlayerLoop.Frame();
        Assert.Equal(4, Scene.Get<MeshFilter>("VertexColors").mesh.colors.Length);
        Assert.Empty(Scene.Get<MeshFilter>("VertexColors/Leaf").sharedMesh.colors);
        Assert.Empty(Scene.Get<SkinnedMeshRenderer>("VertexColors/Skin").sharedMesh.colors);
    }

    [Fact]
    public void SetRenderQueueMapsEachPresetToItsQueueOnOwnAndChildMaterials()
    {
        var queues = new[] { 1000, 1950, 2000, 2050, 2400, 2450, 2500, 2950, 3000, 3050, 3250, 3300, 3350, 3650, 3700, 3750, 4000 };
        var presets = (RenderlabSetRenderQueue.RenderQ[])System.Enum.GetValues(typeof(RenderlabSetRenderQueue.RenderQ));
        Assert.Equal(queues.Length, presets.Length);
        for (int i = 0; i < presets.Length; i++)
        {
            Scene.Load("effects", "RenderlabSetRenderQueue.setQueue=" + presets[i]);
            PlayerLoop.Frame();
            Assert.Equal(queues[i], Mat("RenderQueue").renderQueue);
            Assert.Equal(queues[i], Mat("RenderQueue/Inner").renderQueue);
        }
        Scene.Load("effects", "RenderlabSetRenderQueue.onlyThisRenderer=true");
        PlayerLoop.Frame();
        Mat("RenderQueue").renderQueue = 100;
        PlayerLoop.Frame();
        Assert.Equal(100, Mat("RenderQueue").renderQueue);
        Assert.Equal(2000, Mat("RenderQueue/Inner").renderQueue);
    }

    [Fact]
    public void TexScrollAdvancesOffsetsByTimeAndSpeedWrappedIntoZeroToOne()
    {
        Scene.Load("effects");
        PlayerLoop.Frame();
        Assert.Equal(0.05f, Mat("TexScroll").mainTextureOffset.x, 4);
        Assert.Equal(0.98f, Mat("TexScroll").mainTextureOffset.y, 4);
        PlayerLoop.Frames(24);
        Assert.Equal(0.25f, Mat("TexScroll", 1).mainTextureOffset.x, 4);
        Assert.Equal(0.5f, Mat("TexScroll", 1).mainTextureOffset.y, 4);
    }

    [Fact]
    public void TexScrollTouchesOnlyTheChosenMaterialsThatHaveTheProperty()
    {
        Scene.Load("effects", "RenderlabTexScroll.all_ID=false", "RenderlabTexScroll.material_ID=1", "RenderlabTexScroll.normalmap=true");
        PlayerLoop.Frame();
        Assert.Equal(Vector2.zero, Mat("TexScroll").mainTextureOffset);
        Assert.Equal(0.05f, Mat("TexScroll", 1).mainTextureOffset.x, 4);
        Assert.False(Mat("TexScroll", 1).HasProperty("_BumpMap"));

        Scene.Load("effects", "RenderlabTexScroll.useSharedMaterials=true");
        var shared = Scene.Get<Renderer>("TexScroll").sharedMaterials;
        PlayerLoop.Frame();
        Assert.Equal(0.05f, shared[0].mainTextureOffset.x, 4);
        Assert.Same(shared[1], Scene.Get<Renderer>("TexScroll").sharedMaterials[1]);
    }

    [Fact]
    public void CameraGetsItsTransparencySortMode()
    {
        Scene.Load("effects");
        Assert.Equal(TransparencySortMode.Orthographic, Scene.Get<Camera>("Camera").transparencySortMode);
    }

    [Fact]
    public void SunShaftsAndVignettingAreSwitchedBackOnEachFrame()
    {
        Scene.Load("effects");
        PlayerLoop.Frame();
        Assert.True(Scene.Get<SunShafts>("Camera").enabled);
        Assert.True(Scene.Get<Vignetting>("Camera").enabled);
        Scene.Get<SunShafts>("Camera").enabled = false;
        Scene.Get<Vignetting>("Camera").enabled = false;
        PlayerLoop.Frame();
        Assert.True(Scene.Get<SunShafts>("Camera").enabled);
        Assert.True(Scene.Get<Vignetting>("Camera").enabled);
    }

    [Fact]
    public void SpawnerDropsBallsInItsBoxOnATimerUpToItsLimitAndClearsThem()
    {
        Scene.Load("effects");
        Random.InitState(7);
        var board = Go("GaltonBoard").transform;
        Go("GaltonBoard/Spawner").SendMessage("StartSpawn");
        System.Func<Transform[]> balls = () => board.Cast<Transform>().Where(t => t.name == "Ball(Clone)").ToArray();
        PlayerLoop.Frames(4);
        Assert.Empty(balls());
        PlayerLoop.Frames(3);
        Assert.Single(balls());
        PlayerLoop.Frames(40);
        Assert.Equal(3, balls().Length);
        foreach (var b in balls())
        {
            Assert.InRange(b.position.x, -0.5f, 0.5f);
            Assert.InRange(b.position.y, -2.1f, -1.9f);
        }
        Go("GaltonBoard/Spawner").SendMessage("StopSpawn");
        Assert.Empty(balls());
        Assert.NotNull(Go("GaltonBoard/Ball"));
        PlayerLoop.Frames(20);
        Assert.Empty(balls());
    }

    [Fact]
    public void ABallAtRestBelowItsHeightLosesItsRigidbodyAfterTheCheckWindow()
    {
        Scene.Load("effects");
        var ball = Go("GaltonBoard/Ball");
        PlayerLoop.Frames(11);
        Assert.NotNull(ball.GetComponent<Rigidbody2D>());
        ball.transform.position = new Vector3(0f, -1f, 0f);
        PlayerLoop.Frames(11);
        Assert.NotNull(ball.GetComponent<Rigidbody2D>());
        PlayerLoop.Frames(10);
        Assert.NotNull(ball.GetComponent<Rigidbody2D>());
        PlayerLoop.Frame();
        Assert.Null(ball.GetComponent<Rigidbody2D>());
        PlayerLoop.Frames(12);
        Assert.DoesNotContain(PlayerLoop.LogLines, l => l.Contains("Exception"));
    }

    [Fact]
    public void ObjectDataIsVisibleWhenAnEnabledNonLineRendererIsUnderIt()
    {
        Scene.Load("effects");
        System.Func<string, bool> visible = path =>
        {
            var data = new RenderSwitcherObjectData { @object = Go(path) };
            data.UpdateVisibility();
            return data.objectVisible;
        };
        Assert.True(visible("Switcher"));
        Assert.True(visible("Switcher/Lamp"));
        Assert.False(visible("Switcher/Wire"));
        Assert.False(visible("Switcher/Shade"));
        Go("Switcher/Lamp").SetActive(false);
        Assert.False(visible("Switcher"));
    }

    [Fact]
    public void CombinationIsNamedAfterItsGroupsCameras()
    {
        Scene.Load("effects");
        Camera top = Scene.Get<Camera>("Switcher/Top"), side = Scene.Get<Camera>("Switcher/Side");
        var groups = new[] { new GroupData { cameras = new[] { top, side } }, new GroupData { cameras = new[] { side } } };
        var combination = new GroupCombinationData(groups);
        Assert.Equal("[ Top Side ] [ Side ] ", combination.name);
    }

    [Fact]
    public void AnimationListItemRewindsToItsStartAndFindsTheLongest()
    {
        Scene.Load("effects");
        Animation door = Scene.Get<Animation>("AnimationList/Door"), lid = Scene.Get<Animation>("AnimationList/Lid");
        var sounds = Go("AnimationList").GetComponents<AudioSource>();
        var item = new AnimationListItem { animations = new[] { door, lid, null }, sounds = sounds, startTime = 0.5f, speed = 0f };
        door.Play(); lid.Play();
        foreach (var s in sounds) s.Play();
        PlayerLoop.Frames(20);
        item.ResetItem();
        PlayerLoop.Frames(20);
        Assert.Equal(0.5f, door["open"].time, 4);
        Assert.Equal(0f, lid["lift"].speed);
        Assert.Equal(WrapMode.ClampForever, door["open"].wrapMode);
        Assert.Equal(WrapMode.Loop, lid["lift"].wrapMode);
        Assert.Equal(AnimationCullingType.AlwaysAnimate, door.cullingType);
        Assert.All(sounds, s => { Assert.False(s.isPlaying); Assert.Equal(0.5f, s.time, 4); });
        Assert.Equal(1f, item.speed);

        Assert.Same(lid, item.GetLongestAnimation());
        Assert.Same(sounds[2], item.GetLongestSound());
        Assert.True(item.HasAnimationAttached());
        door.clip = null;
        item.animations = new[] { door };
        Assert.False(item.HasAnimationAttached());
        Assert.Null(item.GetLongestAnimation());
    }
}

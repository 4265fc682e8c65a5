/*
 * Builds scenes for decorative and helper scripts in code and checks what they visibly do after
 * time passes. This covers lights, texture and sky motion, look-at, shutters, sleep speed, the
 * trailer, the logo and title, the manhole, flying bounds, invisible walls, mesh combining and
 * jumping. The static constructor registers three scene builders once for the class. Obj, Anim and
 * Trigger add the named objects, clips and trigger colliders, and the tests find objects again by
 * name after loading.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests
{
	static SceneryTests()
	{
		EngineHost.RegisterScene("Scenery", Scenery);
		EngineHost.RegisterScene("Combine", Combine);
		EngineHost.RegisterScene("Jump", Jump);
	}

	static GameObject Obj(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.parent = parent.transform;
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Sets the clip as the default and also registers it by name, so it can play automatically
	/// when auto is true or be played by name.
	/// </summary>
	static Animation Anim(GameObject g, string clip, float length, WrapMode mode = WrapMode.Once, bool auto = true)
	{
		var a = g.AddComponent<Animation>();
		a.clip = new AnimationClip { name = clip, length = length, wrapMode = mode };
		a.AddClip(a.clip, clip);
		a.playAutomatically = auto;
		return a;
	}

	/// <summary>
	/// Adds the trigger BoxCollider before the component, so the collider already exists when the
	/// component is created.
	/// </summary>
	static T Trigger<T>(GameObject g) where T : Component
	{
		g.AddComponent<BoxCollider>().isTrigger = true;
		return g.AddComponent<T>();
	}

	static void Scenery()
	{
		var lamp = Obj("Lamp");
		lamp.AddComponent<Light>();
		lamp.AddComponent<Animation>();
		lamp.AddComponent<Flicker>();
		Obj("Water").AddComponent<MeshRenderer>().material = new Material();
		GameObject.Find("Water").AddComponent<SlideUV>().velocity = new Vector2(1, 0);
		Obj("Sky").AddComponent<Skybox>().material = new Material();
		GameObject.Find("Sky").AddComponent<RotateSkybox>().rotateY = 90;
		Obj("Swanship", 0, 5).AddComponent<SwanshipAnimationOffset>().offset = new Vector3(1, 0, 0);
		Obj("Eye").AddComponent<LookAt>().target = Obj("Target", 5).transform;
		var bounds = Obj("Bounds", 0, 10).AddComponent<ObjectRandomFlyingBounds>();
		bounds.size = new Vector3(4, 4, 4);
		Obj("Bird", 0, 10).AddComponent<ObjectRandomFlying>().bounds = bounds;
		// One shutter is built OpenAnimated and one Closed; their shutter clips are not set to
		// play automatically, so only the scripts can start them.
		foreach (var state in new[] { MarkiseAnimation.WindowState.OpenAnimated, MarkiseAnimation.WindowState.Closed })
		{
			var markise = Obj("Markise" + state);
			Anim(Obj("WindowshuttersModel02", 0, 0, 0, markise), "open", 2, WrapMode.Loop, false);
			Obj("Window", 0, 0, 0, markise).AddComponent<WindowAnimation>();
			markise.AddComponent<MarkiseAnimation>().windowState = state;
		}
		var sleeper = Obj("Sleeper");
		Anim(sleeper, "Sleepy", 5, WrapMode.Loop);
		sleeper.AddComponent<LengthenSleepAnimation>();
		// Level is 10 by 6 on x and z at height -1; the wall prefab is 1 by 2 by 1, and walls are
		// asked for on the left and top, the top one 2 deep.
		var level = Obj("Level", 0, -1);
		level.transform.localScale = new Vector3(10, 1, 6);
		level.AddComponent<InstatiateTrailer>().TrailerPrefab = EngineHost.MakePrefab(new GameObject("Trailer").transform);
		var walls = level.AddComponent<InvisibleWalls>();
		walls.invisibleWall = EngineHost.MakePrefab(new GameObject("Wall"));
		walls.invisibleWall.transform.localScale = new Vector3(1, 2, 1);
		walls.addLeft = walls.addTop = true;
		walls.topWidth = 2;
		var logo = Obj("TeamLogo");
		Anim(Obj("Model", 0, 0, 0, logo), "bow", 5, WrapMode.Once, false);
		Obj("Spot", 0, 0, 0, logo).AddComponent<Light>().intensity = 2;
		var team = logo.AddComponent<TeamLogo>();
		team.waitAnimation = 1;
		team.waitFade = 2;
		team.fadeTime = 1;
		var title = Obj("Title").AddComponent<TitleDisplay>();
		title.title = Scenes.Texture("title");
		title.style = new GUIStyle();
		// Manhole, Lid and Bob all stand at x = 20, away from the other objects, so Bob starts
		// inside both triggers.
		var manhole = Obj("Manhole", 20);
		manhole.AddComponent<AudioSource>().clip = Scenes.Sound("lid");
		manhole.audio.playOnAwake = false;
		Trigger<ManholeHideBob>(manhole);
		Anim(Obj("Lid", 20, 0, 0, manhole), "lidOpen", 1, WrapMode.Once, false);
		Trigger<ManHoleAnimationHandler>(GameObject.Find("Lid"));
		var bob = Obj("Bob", 20);
		bob.tag = "Sleepwalker";
		bob.AddComponent<BoxCollider>();
		bob.AddComponent<Rigidbody>().isKinematic = true;
	}

	/// <summary>
	/// After 1.5 seconds, the lamp is between 1.5 and 2 and the water offset is near 2. The sky is
	/// turned 90 degrees so forward maps to right, the swanship is at (0, 5, 0) plus offset (1, 0,
	/// 0), and the eye at the origin faces the target at x = 5. Only the OpenAnimated shutter
	/// plays, the sleep clip runs at speed 0.4, and the logo's spot, 2 at first, is 0 by 3.5
	/// seconds.
	/// </summary>
	[Fact]
	public void SceneryScriptsRun()
	{
		Game.Load("Scenery");
		EngineHost.Run(1.5f);
		Assert.InRange(GameObject.Find("Lamp").light.intensity, 1.5f, 2f);
		Assert.InRange(GameObject.Find("Water").renderer.material.mainTextureOffset.x, 1.9f, 2.2f);
		// Unity's == on Vector3 allows a tiny tolerance, so small rounding in the rotation or look
		// direction still passes.
		Assert.True(GameObject.Find("Sky").GetComponent<Skybox>().material.GetMatrix("_Rotation").MultiplyVector(Vector3.forward) == Vector3.right);
		Assert.True(GameObject.Find("Swanship").transform.position == new Vector3(1, 5, 0));
		Assert.True(GameObject.Find("Eye").transform.forward == Vector3.right);
		Assert.True(GameObject.Find("WindowshuttersModel02").animation.isPlaying);
		Assert.True(GameObject.Find("Window").GetComponent<WindowAnimation>().enabled);
		var closed = GameObject.Find("MarkiseClosed").transform;
		Assert.False(closed.Find("WindowshuttersModel02").animation.isPlaying || closed.Find("Window").GetComponent<WindowAnimation>().enabled);
		Assert.Equal(0.4f, GameObject.Find("Sleeper").animation["Sleepy"].speed, 3);
		Assert.NotNull(GameObject.Find("Trailer(Clone)"));
		Assert.NotNull(Game.Drawn("title"));
		Assert.True(GameObject.Find("Model").animation.isPlaying);
		Assert.Equal(2f, GameObject.Find("Spot").light.intensity);
		EngineHost.Run(2f);
		Assert.Equal(0f, GameObject.Find("Spot").light.intensity);
	}

	/// <summary>
	/// Bob starts in the manhole's trigger. Within 0.1 seconds he is moved to y = -100 and the lid
	/// clip and lid sound start, and by 1.6 seconds the one-second Once clip has stopped.
	/// </summary>
	[Fact]
	public void ManholeHidesBobAndOpens()
	{
		Game.Load("Scenery");
		EngineHost.Run(0.1f);
		Assert.Equal(-100f, GameObject.Find("Bob").transform.position.y);
		Assert.True(GameObject.Find("Lid").animation.isPlaying);
		Assert.True(GameObject.Find("Manhole").audio.isPlaying);
		EngineHost.Run(1.5f);
		Assert.False(GameObject.Find("Lid").animation.isPlaying);
	}

	/// <summary>
	/// Sixty steps of 0.25 seconds cover 15 seconds. The bird must stay within 6 units of the
	/// bounds' centre (0, 10, 0), more than the 4-unit box's half-diagonal √12 ≈ 3.46, and it must
	/// end away from its start.
	/// </summary>
	[Fact]
	public void BirdFliesInsideItsBounds()
	{
		Game.Load("Scenery");
		Transform bird = GameObject.Find("Bird").transform;
		for (int i = 0; i < 60; i++)
		{
			EngineHost.Run(0.25f);
			Assert.InRange(Vector3.Distance(bird.position, new Vector3(0, 10, 0)), 0f, 6f);
		}
		Assert.True(bird.position != new Vector3(0, 10, 0));
	}

	/// <summary>
	/// The wall at x = 5.5 is half the level's width 10 plus half the prefab's width 1, and it
	/// spans the depth 6. The wall at z = 4 is half the depth 6 plus half of topWidth 2, and it
	/// spans the width 10. Both keep the prefab's height 2.
	/// </summary>
	[Fact]
	public void InvisibleWallsAreAddedOnChosenSides()
	{
		Game.Load("Scenery");
		EngineHost.RunFrame();
		// Clones are matched by name because Instantiate appends (Clone) to the prefab's name.
		Transform[] walls = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == "Wall(Clone)").ToArray();
		Assert.Equal(2, walls.Length);
		Assert.Contains(walls, w => w.position == new Vector3(5.5f, 0.5f, 0) && w.localScale == new Vector3(1, 2, 6));
		Assert.Contains(walls, w => w.position == new Vector3(0, 0.5f, 4) && w.localScale == new Vector3(10, 2, 2));
	}

	/// <summary>
	/// Each part is a child at x = i + 1 holding one triangle with local vertices (0, 0, 0), (0, 1,
	/// 0) and (0, 0, 1), so combined indices and positions are easy to predict.
	/// </summary>
	static GameObject Meshes(string name, params string[] parts)
	{
		var root = Obj(name);
		for (int i = 0; i < parts.Length; i++)
		{
			var part = Obj(parts[i], i + 1, 0, 0, root);
			part.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
			part.AddComponent<MeshRenderer>();
		}
		return root;
	}

	/// <summary>
	/// Rocks gets a mesh name and material, Fence is set to destroy its part objects, and the roof
	/// mixes light and dark tiles, told apart by name, with a Chimney that is not a tile.
	/// </summary>
	static void Combine()
	{
		var rocks = Meshes("Rocks", "Rock1", "Rock2").AddComponent<MeshCombiner>();
		rocks.meshName = "RocksMesh";
		rocks.material = new Material { name = "rock" };
		var fence = Meshes("Fence", "Post1", "Post2").AddComponent<MeshCombiner>();
		fence.meshName = "FenceMesh";
		fence.destroy = MeshCombiner.Destoy.GameObjects;
		var roof = Meshes("Roof", "RoofTileCenterLight", "RoofTileEdgeLight", "RoofTileCornerDark", "Chimney").AddComponent<TileCombiner>();
		roof.lightMaterial = new Material { name = "light" };
		roof.darkMaterial = new Material { name = "dark" };
	}

	static Mesh CombinedMesh(string name, string material)
	{
		GameObject g = GameObject.Find(name);
		Assert.True(g.isStatic);
		Assert.Equal(material, g.renderer.sharedMaterial.name);
		return g.GetComponent<MeshFilter>().mesh;
	}

	/// <summary>
	/// Two triangles give indices 0 to 5, the second triangle offset by 3. Vertex 4 is Rock2's up
	/// vertex (0, 1, 0) moved to Rock2's x = 2, which gives (2, 1, 0). Rock1 keeps its object but
	/// loses its mesh components, while Post1 is gone.
	/// </summary>
	[Fact]
	public void MeshCombinerJoinsChildrenIntoOneStaticMesh()
	{
		Game.Load("Combine");
		EngineHost.RunFrame();
		Mesh rocks = CombinedMesh("RocksMesh", "rock");
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, rocks.triangles);
		Assert.True(rocks.vertices[4] == new Vector3(2, 1, 0));
		GameObject rock = GameObject.Find("Rock1");
		Assert.True(rock.GetComponent<MeshFilter>() == null && rock.renderer == null);
		Assert.NotNull(GameObject.Find("FenceMesh"));
		Assert.Null(GameObject.Find("Post1"));
	}

	/// <summary>
	/// The two light tiles give 6 vertices and the one dark tile gives 3. The dark mesh casts no
	/// shadows, combined tile objects are removed, and the Chimney, not named as a tile, keeps its
	/// MeshFilter.
	/// </summary>
	[Fact]
	public void TileCombinerJoinsLightAndDarkTiles()
	{
		Game.Load("Combine");
		EngineHost.RunFrame();
		Assert.Equal(6, CombinedMesh("LightTiles", "light").vertices.Length);
		Assert.Equal(3, CombinedMesh("DarkTiles", "dark").vertices.Length);
		Assert.False(GameObject.Find("DarkTiles").renderer.castShadows);
		Assert.Null(GameObject.Find("RoofTileCenterLight"));
		Assert.NotNull(GameObject.Find("Chimney").GetComponent<MeshFilter>());
	}

	/// <summary>
	/// Jumper's unit box rests on the floor's unit collider at height 1, while Floater starts at 10
	/// with nothing below. Both play a half-second Crouch clip and call Jump at frame 6 of it.
	/// </summary>
	static void Jump()
	{
		Obj("Floor");
		GameObject.Find("Floor").AddComponent<BoxCollider>();
		foreach (var (name, y) in new[] { ("Jumper", 1f), ("Floater", 10f) })
		{
			var g = Obj(name, 0, y);
			g.AddComponent<Rigidbody>();
			g.AddComponent<BoxCollider>();
			Anim(g, "Crouch", 0.5f);
			g.AddComponent<JumpScript>();
			var trigger = g.AddComponent<AnimationTrigger>();
			trigger.targetAnimationClip = "Crouch";
			trigger.triggerFrames = new[] { 6 };
			trigger.targetFunctionName = "Jump";
		}
	}

	/// <summary>
	/// At 0.1 seconds Jumper's vertical speed is still 0. By 0.15 seconds it is positive, while
	/// Floater, with no ground below, gets no upward push.
	/// </summary>
	[Fact]
	public void JumpWithGroundBelowPushesUp()
	{
		Game.Load("Jump");
		EngineHost.Run(0.1f);
		Assert.Equal(0f, GameObject.Find("Jumper").rigidbody.velocity.y);
		EngineHost.Run(0.05f);
		Assert.True(GameObject.Find("Jumper").rigidbody.velocity.y > 0f);
		Assert.True(GameObject.Find("Floater").rigidbody.velocity.y <= 0f);
	}
}

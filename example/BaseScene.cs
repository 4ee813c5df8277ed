// The host's part: builds the scene "base" as the editor would have it, with the inspector's field
// values. The art is blank: every reference the inspector would hold and this builder does not set
// gets a blank placeholder (a child object with a renderer, a blank material or a silent clip).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class BaseScene
{
	/// <summary>
	/// Host.Start calls this before Engine.LoadLevel("base"), so the name already maps to Build
	/// when the level loads.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterLevel("base", Build);
	}

	/// <summary>
	/// Master and its helpers share one object, and Music must stay on it because Host.Show finds
	/// it with CS.master.GetComponent&lt;Music&gt;(). References set here by hand come first, so
	/// the Fill calls near the end skip them and only add blanks for what is still null.
	/// </summary>
	static void Build()
	{
		GameObject masterObject = new GameObject("Master");
		Master master = masterObject.AddComponent<Master>();
		master.mats = masterObject.AddComponent<MatHandler>();
		master.tutorialSeq = masterObject.AddComponent<TutorialSequence>();
		master.level = masterObject.AddComponent<LevelGen>();
		master.puzzle = masterObject.AddComponent<Puzzle>();
		Music music = masterObject.AddComponent<Music>();

		// Index i of DataViewChars, DataViewMats and DataViewGlowMats describes the same
		// character, so the three lists grow together; five characters give five entries in each.
		foreach (string c in new string[] { "0", "1", "2", "a", "f" })
		{
			master.mats.DataViewChars.Add(c);
			master.mats.DataViewMats.Add(new Material("DataView" + c));
			master.mats.DataViewGlowMats.Add(new Material("DataViewGlow" + c));
		}
		// Two 30-second clips per music kind; each holds 30 × 44100 = 1,323,000 mono samples.
		for (int i = 1; i <= 2; i++)
		{
			music.PlanningTracks.Add(Clip("Planning" + i, 30f));
			music.HackingTracks.Add(Clip("Hacking" + i, 30f));
			music.MenuTracks.Add(Clip("Menu" + i, 30f));
		}

		// The collider is scaled with the object by 0.15; Master's pointer ray must hit a Node3's
		// collider to fire an exploit at it.
		GameObject node3 = Engine.Prefab(Blank("Node3", null));
		node3.AddComponent<Node3>();
		node3.AddComponent<SphereCollider>().radius = 1f;
		node3.transform.localScale = Vector3.one * 0.15f;
		master.puzzle.Node3Prefab = node3;
		master.level.nodePrefab = NodePrefab();
		// The link prefab gets its two materials here, and Fill(master.level) then adds blanks
		// only for the level's remaining null fields.
		master.level.linkPrefab = Engine.Prefab(new GameObject("link"));
		Link link = master.level.linkPrefab.AddComponent<Link>();
		link.LinkFirewallMat = new Material("LinkFirewallMat");
		link.LinkAdjacencyMat = new Material("LinkAdjacencyMat");
		Fill(master.level);

		// Set before Fill(master), so Fill skips these two instead of adding blank components of
		// those types.
		master.player = PlayerRig(master);
		master.storeUI = Store();
		Fill(master);
		Fill(master.mats);
		Fill(master.tutorialSeq);
		Fill(music);
		// Runs after Fill(master.mats), which creates FullScreenColorMat if nothing set it; the
		// quad itself comes from PlayerRig.
		master.fullScreenQuad.renderer.sharedMaterial = master.mats.FullScreenColorMat;
	}

	/// <summary>
	/// Also builds the objects Master holds (rightCam, pointer, fullScreenQuad), all under the
	/// player's root, so rotating the player, as Host.Look does, turns the pointer's ray with it.
	/// </summary>
	static Player PlayerRig(Master master)
	{
		GameObject playerObject = new GameObject("Player");
		Player player = playerObject.AddComponent<Player>();
		Transform root = playerObject.transform;
		player.OculusCamera = Blank("OculusCamera", root);
		master.rightCam = Blank("RightCam", player.OculusCamera.transform);
		player.crosshair = Part<Crosshair>("Crosshair", player.OculusCamera.transform);
		player.audio = Part<Audio>("Audio", player.OculusCamera.transform);
		player.dataView = Part<DataView>("DataView", player.OculusCamera.transform);
		// Starts hidden; Master's LB button toggles it by its activeSelf.
		player.dataView.gameObject.SetActive(false);

		player.SingleCameraContainer = Blank("SingleCameraContainer", root);
		// The single-camera rig starts inactive; Host.Show reports "single" only while this
		// container is active.
		player.SingleCameraContainer.SetActive(false);
		player.SingleCamera = Blank("SingleCamera", player.SingleCameraContainer.transform);
		player.SingleCamera.transform.localPosition = new Vector3(0f, 0.75f, 0f);
		player.SingleCamera.AddComponent<Glow11.Glow11>();
		player.SingleCamera.AddComponent<TestSCGlow>();
		player.SCcrosshair = Part<Crosshair>("SCCrosshair", player.SingleCamera.transform);
		player.SCaudio = Part<Audio>("SCAudio", player.SingleCamera.transform);
		player.SCdataView = Part<DataView>("SCDataView", player.SingleCamera.transform);
		player.SCdataView.gameObject.SetActive(false);

		master.pointer = Blank("Pointer", root);
		master.fullScreenQuad = Blank("FullScreenQuad", root);
		player.SystemFailureMessage = Blank("SystemFailureMessage", root);
		player.SystemFailureMessage.SetActive(false);
		// Runs last so it only adds what this method left unset.
		Fill(player);
		return player;
	}

	/// <summary>
	/// Each of the four item panels gets a background and a collider child the pointer's ray can
	/// hit; Fill then puts the store's remaining blank objects under MainPanel rather than the
	/// store root.
	/// </summary>
	static StoreUI Store()
	{
		GameObject storeObject = new GameObject("StoreUI");
		StoreUI store = storeObject.AddComponent<StoreUI>();
		Transform root = storeObject.transform;
		store.Shell = Blank("Shell", root);
		// Panels sit one unit ahead of the root: main below, description and funds above, and the
		// four item panels 0.3 apart from -0.45 to 0.45.
		store.MainPanel = Panel("MainPanel", root, new Vector3(0f, -0.35f, 1f));
		store.PurchaseCollision = Collision("PurchaseCollision", store.MainPanel);
		store.DescriptionPanel = Panel("DescriptionPanel", root, new Vector3(0f, 0.35f, 1f));
		store.FundsPanel = Panel("FundsPanel", root, new Vector3(0f, 0.55f, 1f));
		store.HackPanel = Panel("HackPanel", root, new Vector3(-0.45f, 0f, 1f));
		store.HackBackground = Blank("HackBackground", store.HackPanel.transform);
		store.HackCollision = Collision("HackCollision", store.HackPanel);
		store.VirusPanel = Panel("VirusPanel", root, new Vector3(-0.15f, 0f, 1f));
		store.VirusBackground = Blank("VirusBackground", store.VirusPanel.transform);
		store.VirusCollision = Collision("VirusCollision", store.VirusPanel);
		store.WormPanel = Panel("WormPanel", root, new Vector3(0.15f, 0f, 1f));
		store.WormBackground = Blank("WormBackground", store.WormPanel.transform);
		store.WormCollision = Collision("WormCollision", store.WormPanel);
		store.CrackPanel = Panel("CrackPanel", root, new Vector3(0.45f, 0f, 1f));
		store.CrackBackground = Blank("CrackBackground", store.CrackPanel.transform);
		store.CrackCollision = Collision("CrackCollision", store.CrackPanel);
		store.WormDisplayPrefab = Engine.Prefab(Blank("WormDisplay", null));
		store.WormDisplayPrefab.AddComponent<Worm>();
		Fill(store, store.MainPanel.transform);
		return store;
	}

	static GameObject NodePrefab()
	{
		GameObject nodeObject = new GameObject("node");
		// Host.Show lists nodes by this tag, and the unit sphere collider below is what Master's
		// pointer ray hits to hover a node.
		nodeObject.tag = "node";
		nodeObject.AddComponent<SphereCollider>().radius = 1f;
		Node node = nodeObject.AddComponent<Node>();
		Transform root = nodeObject.transform;
		node.PacketPrefab = Engine.Prefab(Blank("packet", null));
		node.PacketPrefab.AddComponent<Packet>();
		node.PacketPrefab.transform.localScale = Vector3.one * 0.2f;
		node.AgentPrefab = Engine.Prefab(Blank("agent", null));
		node.AgentPrefab.AddComponent<Agent>();
		node.WormPrefab = Engine.Prefab(Blank("worm", null));
		node.WormPrefab.AddComponent<Worm>();
		node.DestructionEffect1 = Engine.Prefab(Blank("DestructionEffect1", null));
		node.IceMesh = MeshObject("IceMesh", root);
		node.InsideMesh = MeshObject("InsideMesh", root);
		node.InsideMesh.AddComponent<QuickieNormalFlip>();
		// Fill creates the level meshes, money mesh and highlight, so the hiding loop must come
		// after it; the prefabs and meshes set above are skipped.
		Fill(node);
		// These parts start inactive, InsideMesh included.
		foreach (GameObject hidden in new GameObject[] { node.Level1Mesh, node.Level2Mesh, node.Level3Mesh, node.Level4Mesh, node.MoneyMesh, node.NodeHighlight, node.InsideMesh })
		{
			hidden.SetActive(false);
		}
		return Engine.Prefab(nodeObject);
	}

	static GameObject Panel(string name, Transform parent, Vector3 position)
	{
		GameObject panel = Blank(name, parent);
		panel.transform.localPosition = position;
		return panel;
	}

	static GameObject Collision(string name, GameObject panel)
	{
		GameObject collision = Blank(name, panel.transform);
		collision.AddComponent<SphereCollider>().radius = 0.12f;
		return collision;
	}

	// A blank mesh: one tetrahedron.
	static GameObject MeshObject(string name, Transform parent)
	{
		GameObject go = Blank(name, parent);
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(0f, 1f, 0f), new Vector3(1f, -1f, 0f), new Vector3(-1f, -1f, 0f), new Vector3(0f, 0f, 1f) };
		// Four triangles of three indices each, one per face, over the four vertices.
		mesh.triangles = new int[] { 0, 1, 2, 0, 3, 1, 1, 3, 2, 2, 3, 0 };
		// UVs and normals get one entry per vertex, matching the four vertices; the UVs are all
		// zero.
		mesh.uv = new Vector2[4];
		mesh.normals = new Vector3[] { Vector3.up, Vector3.up, Vector3.up, Vector3.forward };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		return go;
	}

	/// <summary>
	/// Each blank has its own material named after the object, so recolouring one leaves the others
	/// alone. With no parent it stays at the scene root; with one it sits at the parent's origin.
	/// </summary>
	static GameObject Blank(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	/// <summary>
	/// Adds T to a new blank child and fills T's own unset references too.
	/// </summary>
	static T Part<T>(string name, Transform parent) where T : Component, new()
	{
		T part = Blank(name, parent).AddComponent<T>();
		Fill(part);
		return part;
	}

	/// <summary>
	/// Mono at 44,100 Hz, so a 4-second clip holds 176,400 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds)
	{
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}

	// Gives every unset public reference of a script a blank placeholder: prefabs for the fields
	// named so, children of the script's object (or of the given parent) for other objects and
	// components.
	static void Fill(Component script, Transform parent = null)
	{
		// Without a parent argument, new children go under the script's own object.
		parent = parent == null ? script.transform : parent;
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (field.DeclaringType.Namespace == "UnityEngine" || field.IsDefined(typeof(System.NonSerializedAttribute), false) || field.GetValue(script) != null)
			{
				continue;
			}
			System.Type type = field.FieldType;
			object value = null;
			if (type == typeof(GameObject))
			{
				// A field named like WormPrefab gets an unparented blank prefab; any other
				// GameObject field gets a blank child.
				value = field.Name.EndsWith("Prefab") ? Engine.Prefab(Blank(field.Name, null)) : Blank(field.Name, parent);
			}
			else if (type == typeof(Material))
			{
				value = new Material(field.Name);
			}
			else if (type == typeof(AudioClip))
			{
				value = Clip(field.Name, 4f);
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				// The field's type is known only at run time, so the generic AddComponent is built
				// by reflection; the new component is filled in turn, so its own references get
				// blanks as well.
				MethodInfo add = typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type);
				Component part = (Component)add.Invoke(Blank(field.Name, parent), null);
				Fill(part);
				value = part;
			}
			if (value != null)
			{
				field.SetValue(script, value);
			}
		}
	}
}

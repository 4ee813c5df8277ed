/*
 * A node in a graph of linked nodes. Start picks this node's security, bounty and meshes from its
 * level, and Update turns the decorations and sends packets along its links. The virus,
 * destructo-virus and alert methods flood a numeric id outward through neighbors as packets, and
 * loggedIDs makes each node handle a given id once. Every state change, whether capture, crack,
 * alert or liberation, ends in SyncSurroundings, which recomputes firewall, fortification and
 * display state for this node and its direct neighbors and refreshes its links.
 */
using UnityEngine;

public class Node : MonoBehaviour
{
	public GameObject PacketPrefab;
	public GameObject AgentPrefab;
	public GameObject WormPrefab;
	
	public GameObject DestructionEffect1;
	
	public GameObject Level1Mesh;
	public GameObject Level2Mesh;
	public GameObject Level3Mesh;
	public GameObject Level4Mesh;
	public GameObject Level1InsideMesh;
	public GameObject Level2InsideMesh;
	public GameObject Level3InsideMesh;
	public GameObject Level4InsideMesh;
	public ParticleSystem NodeEmittingParticles;
	public ParticleSystem NodeInternalParticles;
	public GameObject NodeHighlight;
	public GameObject ShieldOutlineSprite;
	public GameObject ShieldShadingSprite;
	public GameObject OutlineSprite;
	public GameObject ShadingSprite;
	/// <summary>
	/// Assigned in Start to the mesh of this node's level; UpdateState skips material transitions
	/// while it is still null.
	/// </summary>
	[System.NonSerialized]
	public GameObject MainMesh;
	
	/// <summary>
	/// When above zero at Start it multiplies the bounty and shows MoneyMesh; SetAsMoneyNode sets
	/// it to 1 and Capture resets it to 0.
	/// </summary>
	[System.NonSerialized]
	public int moneyLevel;
		
	public GameObject ShadingContainer;
	public GameObject ShadingMesh;
	public GameObject OutlineMesh;
	public GameObject OutlineMaskMesh;
	public GameObject FortifiedMesh;
	public GameObject InsideMesh;
	public GameObject InsideMeshFrame;
	public GameObject ShieldShadingContainer;
	public GameObject ShieldShadingMesh;
	public GameObject ShieldOutlineMesh;
	public GameObject ShieldOutlineMaskMesh;
	
	public GameObject IceMesh;
	public GameObject MoneyMesh;
	
	public tk2dTextMesh SecText;
	
	public BountyPanel bountyPanel;
	
	public AudioSource ExplosionSound;
	public AudioSource CaptureSound;
	
	[System.NonSerialized]
	public System.Collections.Generic.List<Node> neighbors = new System.Collections.Generic.List<Node>();
	[System.NonSerialized]
	public System.Collections.Generic.List<Link> links = new System.Collections.Generic.List<Link>();
	
	[System.NonSerialized]
	public float radius = 1.0f;
	[System.NonSerialized]
	public int level = 1;
	[System.NonSerialized]
	public int security = 1;
	[System.NonSerialized]
	public int baseSecurity = 1;
	[System.NonSerialized]
	public float bounty = 1.0f;
	
	[System.NonSerialized]
	public bool alerted = false;
	
	[System.NonSerialized]
	public System.Collections.Generic.List<int> loggedIDs = new System.Collections.Generic.List<int>();
		
	// States
	[System.NonSerialized]
	public bool iced;
	/// <summary>
	/// Derived in UpdateState from neighbors and internalFirewall, and not meant to be set by
	/// callers.
	/// </summary>
	[System.NonSerialized]
	public bool firewalled;
	[System.NonSerialized]
	public bool emittingFirewall;
	[System.NonSerialized]
	public bool internalFirewall;
	[System.NonSerialized]
	public bool fortified;
	[System.NonSerialized]
	public bool hackAttempted;
	[System.NonSerialized]
	public bool captured;
	[System.NonSerialized]
	public bool emittingAdjacency;
	[System.NonSerialized]
	public Agent residentAgent;
	[System.NonSerialized]
	public Worm residentWorm;
	
	[System.NonSerialized]
	public bool disableAutoLink = false;
	
	[System.NonSerialized]
	public int randomSeed;
	
	/// <summary>
	/// Counts down to the next ordinary traffic packet, and indicatorPacketTimer to the next round
	/// of indicator packets.
	/// </summary>
	private float packetTimer;
	private float indicatorPacketTimer;
	
	private float moneyAngle;
	
	private NodeDisplayMode displayMode;
	private float highlightZrot;
	
	/// <summary>
	/// Start draws this angle again; fortifyAngleBase gives each node a random fixed tilt that is
	/// combined with the spin.
	/// </summary>
	private float fortifyAngle = Random.value * 360.0f;
	private Quaternion fortifyAngleBase = Random.rotation;
	
	/// <summary>
	/// Both start true, so the first UpdateState on a node with no shield plays the
	/// shrink-and-deactivate tween and hides the shield meshes.
	/// </summary>
	private bool showingShield = true;
	private bool showingFortification = true;
	
	private float outlineSpriteRadius = 1.0f;
	private float mainSpriteRadius = 1.0f;
	
	
	private void Start () 
	{
		// In the demo tutorial every node starts alerted, so firewall bonuses apply from the
		// outset.
		if (CS.master.tutorialSeq.demoTutorialEngaged)
		{
			alerted = true;
		}
	
		// The node grows from zero to radius over 3 seconds, after a random delay of up to 5
		// seconds plus the level start delay.
		gameObject.transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * radius, "time", 3, "delay", Random.value * 5.0f + CS.levelStartDelay));
	
		randomSeed = Random.Range(0, 30000);
		fortifyAngle = Random.value * 360.0f;
	
		// Random.Range with ints excludes the upper bound, so level 1 gets base security 2 or 3,
		// level 2 gets 5 to 8 and level 3 gets 9 to 12; the float ranges for bounty include both
		// ends.
		if (level == 1)
		{
			baseSecurity = Random.Range(2, 4);
			bounty = Random.Range(1, 1.5f);
			OutlineMesh.transform.localScale = Vector3.one * 1.03f;
			ShieldOutlineMesh.transform.localScale = Vector3.one * 1.53f;
			
			// Only the chosen level mesh is activated; the inside frames of the other levels are
			// destroyed, so InsideMeshFrame is the only one left.
			MainMesh = Level1Mesh;
			MainMesh.SetActive(true);
			
			InsideMeshFrame = Level1InsideMesh;
			
			outlineSpriteRadius = radius * 1.5f;
			
			// clean up
		
			Destroy(Level2InsideMesh);
			Destroy(Level3InsideMesh);
			Destroy(Level4InsideMesh);
		}
		else if (level == 2)
		{
			baseSecurity = Random.Range(5, 9);
			bounty = Random.Range(5, 7.5f);
			OutlineMesh.transform.localScale = Vector3.one * 1.02f;
			ShieldOutlineMesh.transform.localScale = Vector3.one * 1.52f;
			
			MainMesh = Level2Mesh;
			MainMesh.SetActive(true);
			
			InsideMeshFrame = Level2InsideMesh;
			
			outlineSpriteRadius = radius * 1.5f;
			
			// clean up
		
			Destroy(Level1InsideMesh);
			Destroy(Level3InsideMesh);
			Destroy(Level4InsideMesh);
		}
		else if (level == 3)
		{
			baseSecurity = Random.Range(9, 13);
			bounty = Random.Range(30.0f, 50.0f);
			OutlineMesh.transform.localScale = Vector3.one * 1.01f;
			ShieldShadingContainer.transform.localScale = Vector3.one * 1.4f;
			ShieldOutlineMesh.transform.localScale = Vector3.one * 1.41f;
			ShieldOutlineMaskMesh.transform.localScale = Vector3.one * 1.39f;
						
			MainMesh = Level3Mesh;
			MainMesh.SetActive(true);
			
			InsideMeshFrame = Level3InsideMesh;
			
			outlineSpriteRadius = radius * 1.4f;
			
			// clean up
		
			Destroy(Level1InsideMesh);
			Destroy(Level2InsideMesh);
			Destroy(Level4InsideMesh);
		}
		else
		{
			baseSecurity = Random.Range(13, 17);
			bounty = 0;
			OutlineMesh.transform.localScale = Vector3.one * 1;
			ShieldShadingContainer.transform.localScale = Vector3.one * 1.3f;
			ShieldOutlineMesh.transform.localScale = Vector3.one * 1.3f;
			ShieldOutlineMaskMesh.transform.localScale = Vector3.one * 1.29f;
									
			MainMesh = Level4Mesh;
			MainMesh.SetActive(true);
			
			InsideMeshFrame = Level4InsideMesh;
			
			outlineSpriteRadius = radius * 1.3f;
			
			// clean up
		
			Destroy(Level1InsideMesh);
			Destroy(Level2InsideMesh);
			Destroy(Level3InsideMesh);			
		}
		
		// For example, level 1 with radius 1 gives an outline radius of 1.5 × 1.125 = 1.6875 and a
		// main radius of 1.125.
		outlineSpriteRadius *= 1.125f;
		mainSpriteRadius = radius * 1.125f;
		
		// Emission scales with level: level 3 gives 30 particles per second and a start speed of
		// 0.45. Both systems stay off until UpdateState picks a firewall display mode.
		NodeEmittingParticles.emissionRate = 10 * level;
		NodeInternalParticles.emissionRate = 10 * level;
		NodeEmittingParticles.startSpeed = 0.1f * level + 0.15f;
		
		NodeEmittingParticles.enableEmission = false;
		NodeInternalParticles.enableEmission = false;
		
		if (moneyLevel > 0)
		{
			// Example: a level-2 node with bounty 6 and moneyLevel 1 ends with 6 × 5 × 2 × 1 = 60.
			// Level-4 nodes stay at 0.
			bounty *= 5 * level * moneyLevel;
			
			MoneyMesh.SetActive(true);
			// The coin scale is moneyLevel / 6, so moneyLevel 1 gives about 0.167.
			MoneyMesh.transform.localScale = Vector3.one * moneyLevel * 0.5f / 3.0f;
		}
		
		SecText.text = "Security: " + security;
		SecText.Commit();
		
		// Raising the render queue by 2000 makes the label draw after geometry in the default
		// queues.
		SecText.renderer.material.renderQueue += 2000;
	
		SecText.gameObject.SetActive(false);
		
		// Each node has a 10% chance to start iced, but never when auto-linking is disabled or
		// during the demo tutorial.
		if (Random.value < 0.1f && !disableAutoLink && !CS.master.tutorialSeq.demoTutorialEngaged)
		{
			iced = true;
		}
		
		// SyncSurroundings shows or hides IceMesh from iced; the ice mesh is then given a random
		// rotation and rebuilt.
		SyncSurroundings();
		
		IceMesh.transform.rotation = Random.rotation;
		ModifyIceMesh();
		
		// The first ordinary packet leaves 10 to 12.5 seconds after the level start delay, and the
		// first indicator round 10 to 11 seconds after it.
		packetTimer = Random.Range(10.0f, 12.5f) + CS.levelStartDelay;
		indicatorPacketTimer = Random.Range(10.0f, 11.0f) + CS.levelStartDelay;
		
		CalcSecurity();
	}
	
	private void Update () 
	{
		// The shading containers always face the player.
		ShadingContainer.transform.LookAt(CS.player.transform);
		ShieldShadingContainer.transform.LookAt(CS.player.transform);
		
		UpdatePackets();
				
		if (MoneyMesh.activeSelf)
		{
			moneyAngle += Time.deltaTime * 300.0f;
			MoneyMesh.transform.rotation = Quaternion.Euler(moneyAngle * 0.1311f, moneyAngle * 0.4f, 0);
		}
		
		if (FortifiedMesh.activeSelf)
		{
			// The fortification spins more slowly at higher levels; level 4 turns at a quarter of
			// the level-1 rate.
			fortifyAngle += Time.deltaTime * 300.0f / level;
			FortifiedMesh.transform.rotation = Quaternion.Euler(fortifyAngle * 0.1311f, fortifyAngle * 0.4f, fortifyAngle * 0.247f) * fortifyAngleBase;
		}
		
		if (NodeHighlight.activeSelf)
		{
			highlightZrot -= Time.deltaTime * 65.0f;
			
			// The highlight faces rightCam and rolls at 65 degrees per second around its view
			// axis; highlightZrot accumulates so the roll carries on across frames.
			NodeHighlight.transform.LookAt(CS.master.rightCam.transform.position);
			NodeHighlight.transform.Rotate(new Vector3(0, 0, highlightZrot));
		}
	}
	
	private void UpdatePackets ()
	{
		// A node with no neighbors sends nothing, and its timers stay frozen until it gets one.
		if (neighbors.Count > 0)
		{
			packetTimer -= Time.deltaTime;
		
			indicatorPacketTimer -= Time.deltaTime;
			
			if (packetTimer < 0.0f)
			{
				// The single index r selects both the target neighbor and the link the packet
				// travels along.
				int r = Random.Range(0, neighbors.Count);
			
				CS.master.level.SpawnPacketFromPool(links[r].myContactPoint(this), Quaternion.identity, PacketPayload.None, 0, neighbors[r], links[r].myContactPoint(neighbors[r]), links[r]);
			
				// Adding to the timer, rather than resetting it, keeps any overshoot, so the
				// average gap stays 1 to 2 seconds regardless of frame rate.
				packetTimer += Random.Range(1.0f, 2.0f);
			}
		
			if (indicatorPacketTimer < 0.0f)
			{
				// The emitting firewall takes precedence: a node with both flags sends only
				// SecIndicator packets. Captured neighbors receive no indicators.
				if (emittingFirewall || emittingAdjacency)
				{
					foreach (Link l in links)
					{
						if (emittingFirewall)
						{
							if (!l.otherNode(this).captured)
							{
								CS.master.level.SpawnPacketFromPool(l.myContactPoint(this), Quaternion.identity, PacketPayload.SecIndicator, 0, l.otherNode(this), l.myContactPoint(l.otherNode(this)), l);
							}
						}
						else if (emittingAdjacency)
						{
							if (!l.otherNode(this).captured)
							{
								CS.master.level.SpawnPacketFromPool(l.myContactPoint(this), Quaternion.identity, PacketPayload.HackIndicator, 0, l.otherNode(this), l.myContactPoint(l.otherNode(this)), l);
							}
						}
					}
				}
			
				// Indicator rounds repeat every 2/3 of a second, which is 1.5 per second.
				indicatorPacketTimer += 1.0f / 1.5f;
			}
		}
	}
	
	public void ApplyCrack ()
	{
		// Each call removes one layer, in order: ice, then the emitting firewall, then the
		// internal firewall, and only then starts destruction. An iced node with an internal
		// firewall therefore takes three cracks to clear and a fourth to destroy.
		if (iced)
		{
			iced = false;
		
			IceMesh.SetActive(false);
			
			SyncSurroundings();
		}
		else if (emittingFirewall)
		{
			emittingFirewall = false;
		
			SyncSurroundings();
		}
		else if (internalFirewall)
		{
			internalFirewall = false;
		
			MainMesh.renderer.material.color = Color.green;
		
			SyncSurroundings();
		}
		else
		{
			DestructionSequence(1.0f);
		}
	}
	
	public void DestructionSequence (float destructionTime)
	{
		// Fades the node to green over destructionTime; on completion iTween sends the Suicide
		// message to this object.
		iTween.ColorTo(gameObject, iTween.Hash ("color", Color.green, "time", destructionTime, "oncomplete", "Suicide"));
	}
	
	public void Suicide ()
	{
		// Detaching the sound from the node lets it keep playing after the node is destroyed.
		ExplosionSound.transform.parent = null;
		ExplosionSound.Play();
	
		// FX
				
		GameObject f1 = (GameObject)Instantiate(DestructionEffect1, gameObject.transform.position, gameObject.transform.rotation);
		// The effect is destroyed on its own after 2 seconds.
		Destroy (f1, 2.0f);
		
		// Destroy self
	
		while (links.Count > 0)
		{
			links[0].Suicide();
		}
	
		Destroy(gameObject);
	}
	
	public void SpawnAgent ()
	{
		// Creates the agent at this node, points it back to the node and records it as resident.
		// Calling this again replaces the reference without removing the earlier agent.
		GameObject a = (GameObject)Instantiate(AgentPrefab, transform.position, Quaternion.identity);
		
		Agent ag = a.GetComponent<Agent>();
		ag.currentNode = this;
		
		residentAgent = ag;
	}
	
	public void SpawnWorm ()
	{
		GameObject w = (GameObject)Instantiate(WormPrefab, transform.position, Quaternion.identity);
		
		Worm worm = w.GetComponent<Worm>();
		worm.currentNode = this;
		
		residentWorm = worm;
	}
	
	public void InstallVirus ()
	{
		// A fresh id from the shared counter means every install floods the network anew, even
		// over nodes that logged earlier ids. The color applies to the shared virus material and
		// so to every virus packet.
		int id = CS.idCount++;
	
		CS.master.mats.PacketVirusMat.color = new Color(1, 0.5f, 0.2f);
	
		PropagateVirus(id);
	}
	
	public void InstallDestructoVirus ()
	{
		int id = CS.idCount++;
	
		CS.master.mats.PacketVirusMat.color = Color.green;
	
		// The starting node takes 4.5 seconds to destroy itself.
		PropagateDestructoVirus(id, 4.5f);
	}
	
	public void StartAlert ()
	{
		int id = CS.idCount++;
		
		PropagateAlert(id);
	}

	public void PropagateVirus (int id)
	{
		// Once a node has logged an id it ignores that id, which stops the flood from cycling
		// around loops in the graph.
		if (loggedIDs.Contains(id))
		{
			return;
		}
	
		loggedIDs.Add(id);
	
		// A firewalled or iced node still logs the id but neither captures nor forwards it.
		// Because the id is logged, later packets with the same id also stop here after the
		// firewall drops.
		if (!firewalled && !iced)
		{
			if (!captured)
			{
				Capture();
			}
		
			for (int i = 0; i < neighbors.Count; i++)
			{
				// Neighbors that have already logged the id get no packet, which avoids redundant
				// traffic.
				if (neighbors[i].loggedIDs.Contains(id) == false)
				{
					CS.master.level.SpawnPacketFromPool(links[i].myContactPoint(this), Quaternion.identity, PacketPayload.Virus, id, neighbors[i], links[i].myContactPoint(neighbors[i]), links[i]);
				}
			}
		}
	}
	
	public void PropagateDestructoVirus (int id, float destructionTime)
	{
		if (loggedIDs.Contains(id))
		{
			return;
		}
	
		loggedIDs.Add(id);
	
		// Unlike PropagateVirus, this ignores firewall and ice: each node reached sends packets on
		// and is destroyed.
		for (int i = 0; i < neighbors.Count; i++)
		{
			if (neighbors[i].loggedIDs.Contains(id) == false)
			{
				Packet p = CS.master.level.SpawnPacketFromPool(links[i].myContactPoint(this), Quaternion.identity, PacketPayload.DestructoVirus, id, neighbors[i], links[i].myContactPoint(neighbors[i]), links[i]);
				// Each hop shortens the delay: 4.5 seconds at the source gives 0.85 × 4.5 + 0.15 =
				// 3.975 for the next node, and the value tends toward 1 second.
				p.destructionTime = 0.85f * destructionTime + 0.15f;
				p.SetPayload(PacketPayload.DestructoVirus);
			}
		}
	
		// Destruction begins only after the packets are sent, while this node's links still exist.
		DestructionSequence(destructionTime);
	}
		
	public void PropagateAlert (int id)
	{
		if (loggedIDs.Contains(id))
		{
			return;
		}
	
		loggedIDs.Add(id);
		
		// A node raises its alert only once; CalcSecurity and SyncSurroundings then apply the
		// alerted firewall bonuses to it and to its neighbors.
		if (!alerted)
		{
			alerted = true;
			
			CalcSecurity();
			SyncSurroundings();
		}
	
		for (int i = 0; i < neighbors.Count; i++)
		{
			// Captured neighbors receive no alert, but a captured node still forwards an alert it
			// receives.
			if ((neighbors[i].loggedIDs.Contains(id) == false) && !neighbors[i].captured)
			{
				CS.master.level.SpawnPacketFromPool(links[i].myContactPoint(this), Quaternion.identity, PacketPayload.Alert, id, neighbors[i], links[i].myContactPoint(neighbors[i]), links[i]);
			}
		}
	}

	public void CalcSecurity ()
	{
		// Example: base security 6, alerted, with two uncaptured neighbors that emit a firewall,
		// gives 8. The same node unalerted stays at 6, and captured neighbors never count.
		security = baseSecurity;
		
		int emittingNeighbors = 0;
		
		foreach (Node n in neighbors)
		{
			if (n.captured)
			{
				continue;
			}
		
			if (n.emittingFirewall)
			{
				emittingNeighbors++;
			}
		}
	
		if (alerted)
		{
			security += emittingNeighbors;
		}
	}
	
	public void SyncSurroundings ()
	{
		// This node updates first so that its neighbors read its new flags. The update reaches
		// only one hop, and the links refresh last.
		UpdateState();
		
		foreach (Node n in neighbors)
		{
			n.UpdateState();
		}
		
		foreach (Link l in links)
		{
			l.UpdateStatus();
		}
	}
	
	public void UpdateState ()
	{
		bool wasShowingShield = showingShield;
		bool wasShowingFortification = showingFortification;
		NodeDisplayMode prevDisplayMode = displayMode;
	
		bool willShowFortification = false;
		bool willShowShield = false;
		NodeDisplayMode willDisplayMode = NodeDisplayMode.Base;
		
		firewalled = false;
		
		bool hasEmittingAdjacentNode = false;
		
		// The node is firewalled by any alerted neighbor that emits a firewall, or by its own
		// internal firewall. Capture overrides both.
		foreach (Node n in neighbors)
		{
			if (n.emittingFirewall && n.alerted)
			{
				firewalled = true;
			}
			
			if (n.emittingAdjacency)
			{
				hasEmittingAdjacentNode = true;
			}
		}
		
		if (internalFirewall)
		{
			firewalled = true;
		}
		
		if (captured)
		{
			firewalled = false;
		}
		
		// A firewall counts as fortified only while no neighbor emits adjacency, so capturing any
		// neighbor removes the fortification.
		fortified = firewalled && !hasEmittingAdjacentNode;
		
		CalcSecurity();
		
		// Ice hides both the shield and the fortification, although the firewalled and fortified
		// flags keep their values.
		willShowFortification = fortified && !iced;
		willShowShield = firewalled && !iced;
		willDisplayMode = NodeDisplayMode.Base;
			
		if (emittingFirewall)
		{
			willDisplayMode = NodeDisplayMode.EmittingFirewall;
		}
		else if (internalFirewall)
		{
			willDisplayMode = NodeDisplayMode.InternalFirewall;
		}
		
		// The display mode ranks captured highest, then the emitting firewall, then the internal
		// firewall, then base.
		if (captured)
		{
			willDisplayMode = NodeDisplayMode.Hack;
		}
		
		if (iced)
		{
			IceMesh.SetActive(true);
		}
		else
		{
			IceMesh.SetActive(false);
		}
		
		// The emitting shield material is applied whenever the node emits, even when it is not
		// itself firewalled; with neither flag set the shield material is left as it is.
		if (emittingFirewall)
		{
			CS.master.TransitionToMaterial(ShieldShadingMesh, CS.master.mats.ShieldShadingEmittingMat, 1.0f);
			CS.master.TransitionToMaterial(ShieldOutlineMesh, CS.master.mats.ShieldOutlineEmittingMat, 1.0f);
		}
		else if (firewalled)
		{
			CS.master.TransitionToMaterial(ShieldShadingMesh, CS.master.mats.ShieldShadingMat, 1.0f);
			CS.master.TransitionToMaterial(ShieldOutlineMesh, CS.master.mats.ShieldOutlineMat, 1.0f);
		}
		
		if (wasShowingShield != willShowShield)
		{
			if (!willShowShield)
			{
				// On hide, each shield part shrinks to zero over 3.5 to 4.5 seconds, and then
				// CS.master's Deactivate is called with that object.
				iTween.ScaleTo(ShieldOutlineMesh, iTween.Hash("scale", Vector3.zero, "time", 4.0f + Random.value - 0.5f, "oncomplete", "Deactivate", "oncompleteparams", ShieldOutlineMesh, "oncompletetarget", CS.master.gameObject));
				iTween.ScaleTo(ShieldOutlineMaskMesh, iTween.Hash("scale", Vector3.zero, "time", 4.0f + Random.value - 0.5f, "oncomplete", "Deactivate", "oncompleteparams", ShieldOutlineMaskMesh, "oncompletetarget", CS.master.gameObject));
				iTween.ScaleTo(ShieldShadingContainer, iTween.Hash("scale", Vector3.zero, "time", 4.0f + Random.value - 0.5f, "oncomplete", "Deactivate", "oncompleteparams", ShieldShadingContainer, "oncompletetarget", CS.master.gameObject));
			}
			else
			{
				// On show, the parts must be active before the tween grows them back to the sizes
				// Start used for this level.
				ShieldOutlineMesh.SetActive(true);
				ShieldOutlineMaskMesh.SetActive(true);
				ShieldShadingContainer.SetActive(true);
	
				if (level == 1)
				{	
					iTween.ScaleTo(ShieldOutlineMesh, iTween.Hash("scale", Vector3.one * 1.51f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldOutlineMaskMesh, iTween.Hash("scale", Vector3.one * 1.49f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldShadingContainer, iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
				}
				else if (level == 2)
				{	
					iTween.ScaleTo(ShieldOutlineMesh, iTween.Hash("scale", Vector3.one * 1.51f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldOutlineMaskMesh, iTween.Hash("scale", Vector3.one * 1.49f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldShadingContainer, iTween.Hash("scale", Vector3.one * 1.5f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
				}
				else if (level == 3)
				{
					iTween.ScaleTo(ShieldOutlineMesh, iTween.Hash("scale", Vector3.one * 1.41f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldOutlineMaskMesh, iTween.Hash("scale", Vector3.one * 1.39f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldShadingContainer, iTween.Hash("scale", Vector3.one * 1.4f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
				}
				else
				{
					iTween.ScaleTo(ShieldOutlineMesh, iTween.Hash("scale", Vector3.one * 1.3f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldOutlineMaskMesh, iTween.Hash("scale", Vector3.one * 1.29f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
					iTween.ScaleTo(ShieldShadingContainer, iTween.Hash("scale", Vector3.one * 1.3f, "time", 0.5f, "easetype", iTween.EaseType.easeOutCirc));
				}
			}
			
			showingShield = willShowShield;
		}
		
		if (wasShowingFortification != willShowFortification)
		{
			if (!willShowFortification)
			{
				// The fortification shrinks linearly over 4 seconds before being deactivated; when
				// shown it grows to a flattened 1.15 × 1.15 × 0.25.
				iTween.ScaleTo(FortifiedMesh, iTween.Hash("scale", Vector3.zero, "time", 4, "oncomplete", "Deactivate", "oncompleteparams", FortifiedMesh, "oncompletetarget", CS.master.gameObject, "easetype", iTween.EaseType.linear));
			}
			else
			{
				FortifiedMesh.SetActive(true);
	
				iTween.ScaleTo(FortifiedMesh, iTween.Hash("scale", new Vector3(1.15f, 1.15f, 0.25f), "time", 1, "easetype", iTween.EaseType.easeOutCirc));
			}
			
			showingFortification = willShowFortification;
		}
		
		// Materials and particles change only when the mode changes, so repeated UpdateState calls
		// do not restart the transitions.
		if (prevDisplayMode != willDisplayMode)
		{
			if (MainMesh != null)
			{
				if (willDisplayMode == NodeDisplayMode.Base)
				{
					CS.master.TransitionToMaterial(MainMesh, CS.master.mats.NodeBaseMat, 2.0f);
					CS.master.TransitionToMaterial(OutlineMesh, CS.master.mats.NodeBaseOutlineMat, 2.0f);
					CS.master.TransitionToMaterial(ShadingMesh, CS.master.mats.NodeBaseShadingMat, 2.0f);
					CS.master.TransitionToMaterial(InsideMeshFrame, CS.master.mats.NodeBaseInsideMat, 2.0f);
					
					NodeInternalParticles.enableEmission = false;
					NodeEmittingParticles.enableEmission = false;
				}
				else if (willDisplayMode == NodeDisplayMode.Hack)
				{
					CS.master.TransitionToMaterial(MainMesh, CS.master.mats.NodeHackMat, 2.0f);
					CS.master.TransitionToMaterial(OutlineMesh, CS.master.mats.NodeHackOutlineMat, 2.0f);
					CS.master.TransitionToMaterial(ShadingMesh, CS.master.mats.NodeHackShadingMat, 2.0f);
					CS.master.TransitionToMaterial(InsideMeshFrame, CS.master.mats.NodeHackInsideMat, 2.0f);
					
					NodeInternalParticles.enableEmission = false;
					NodeEmittingParticles.enableEmission = false;
				}
				else if (willDisplayMode == NodeDisplayMode.InternalFirewall)
				{
					// The internal-firewall change runs in 1 second except for the inside frame;
					// the other modes use 2 seconds.
					CS.master.TransitionToMaterial(MainMesh, CS.master.mats.NodeSecurityMat, 1.0f);
					CS.master.TransitionToMaterial(OutlineMesh, CS.master.mats.NodeSecurityOutlineMat, 1.0f);
					CS.master.TransitionToMaterial(ShadingMesh, CS.master.mats.NodeSecurityShadingMat, 1.0f);
					CS.master.TransitionToMaterial(InsideMeshFrame, CS.master.mats.NodeSecurityInsideMat, 2.0f);
					
					NodeInternalParticles.enableEmission = true;
					NodeEmittingParticles.enableEmission = false;
				}
				else if (willDisplayMode == NodeDisplayMode.EmittingFirewall)
				{
					CS.master.TransitionToMaterial(MainMesh, CS.master.mats.NodeSecurityEmittingMat, 2.0f);
					CS.master.TransitionToMaterial(OutlineMesh, CS.master.mats.NodeSecurityOutlineMat, 2.0f);
					CS.master.TransitionToMaterial(ShadingMesh, CS.master.mats.NodeSecurityEmittingShadingMat, 2.0f);
					CS.master.TransitionToMaterial(InsideMeshFrame, CS.master.mats.NodeSecurityInsideMat, 2.0f);
					
					NodeInternalParticles.enableEmission = false;
					NodeEmittingParticles.enableEmission = true;
				}
			}
			
			displayMode = willDisplayMode;
		}
	}

	private void ModifyIceMesh ()
	{
		Mesh m = IceMesh.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = m.vertices;
		int[] triangles = m.triangles;
		Vector2[] uvs = new Vector2[triangles.Length];
	
		// Unwelds the mesh: every triangle corner gets its own vertex, so the vertex count equals
		// the index count and the indices become 0 to n−1. This lets each triangle carry its own
		// UVs.
		Vector3[] newVertices = new Vector3[triangles.Length];
		int[] newTriangles = new int[triangles.Length];
		
		int uvx = 0;
		
		for (int i = 0; i < triangles.Length; i++)
		{
			newVertices[i] = vertices[triangles[i]];
			newTriangles[i] = i;
			
			// uvx cycles 0, 1, 2: on the third corner it drops to −1 and the increment returns it
			// to 0. Each triangle therefore maps to (0,0), (0,1), (1,1).
			if (uvx == 0)
			{
				uvs[i] = new Vector2(0, 0);
			}
			else if (uvx == 1)
			{
				uvs[i] = new Vector2(0, 1);
			}
			else
			{
				uvs[i] = new Vector2(1, 1);
				uvx -= 3;
			}
			
			uvx++;
		}
		
		// Clearing first drops the old indices, so assigning the larger vertex array and the new
		// triangles cannot conflict with the previous data.
		m.Clear();
		
		m.vertices = newVertices;
		m.triangles = newTriangles;
		m.uv = uvs;
	}
	
	public void Capture ()
	{
		// In the demo tutorial, a capture during the failed second hack moves the phase on to
		// capturing the second node.
		if (CS.master.tutorialSeq.demoTutorialEngaged && CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.FailSecondHack)
		{
			CS.master.tutorialSeq.currentDemoPhase = DemoTutPhase.CaptureSecondNode;
		}
	
		CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.CaptureFirstNode);
		CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.CaptureSecondNode);
	
		if (!captured)
		{
			// The bounty panel is skipped during the demo tutorial except in its exit phases. It
			// deploys the external panel on the network layer and the internal panel elsewhere.
			if (!CS.master.tutorialSeq.demoTutorialEngaged || CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.ExitFirstNode || CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.ExitSecondNode)
			{
				if (CS.player.layer == CSLayer.Network)
				{
					bountyPanel.DeployExternal(this);
				}
				else
				{
					bountyPanel.DeployInternal(this);
				}
			}
			
			CaptureSound.Play();
		}
	
		// These flags are set even when the node was already captured, so a repeated capture still
		// resyncs its surroundings.
		captured = true;
		emittingAdjacency = true;
		
		security = 0;
		emittingFirewall = false;
		internalFirewall = false;
		
		SyncSurroundings();
		
		// The bounty is paid, then zeroed, so a node pays out only once.
		CS.player.money += bounty;
	
		print ("You now have $" + CS.player.money.ToString("F1"));
	
		bounty = 0;
		moneyLevel = 0;
		MoneyMesh.SetActive(false);
	
		// A capture made on the network layer raises an alert through the network unless this node
		// is already alerted.
		if (!alerted && CS.player.layer == CSLayer.Network)
		{
			StartAlert();
		}
	}
	
	public void Liberate ()
	{		
		// Only the captured flag is cleared; emittingAdjacency is left as it is.
		captured = false;
		MainMesh.renderer.material.color = Color.green;
		
		security = 4;
		
		SyncSurroundings();
	}
	
	public void SetAsMoneyNode ()
	{
		moneyLevel = 1;
		
		// MainMesh is assigned in Start, so this must run after Start. The bounty is multiplied by
		// 5 on top of whatever value it already has.
		MainMesh.renderer.material.color = new Color(1, 1, 0.25f);
	
		bounty *= 5.0f;
	}
}

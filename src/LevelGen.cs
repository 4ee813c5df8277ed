/*
 * Builds the playable node network: it clears any existing tagged nodes, scatters new nodes over a
 * sphere around the origin in batches by level, then joins nearby nodes with curved link meshes.
 * Placement is decided with physics overlap tests against the colliders of nodes already placed,
 * so the order of the spawn calls shapes the layout and every node must exist before SetupLinks
 * runs. Linkup is the one place that records a connection, on both nodes, and builds its spline
 * and meshes. The class also keeps a reusable pool of packet objects.
 */
using UnityEngine;

public class LevelGen : MonoBehaviour {
public GameObject nodePrefab;
public GameObject linkPrefab;

	/// <summary>
	/// Holds every packet this generator has created; inactive entries count as free for reuse.
	/// </summary>
	private System.Collections.Generic.List<Packet> packetPool = new System.Collections.Generic.List<Packet>();

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Reuses an idle packet from the pool, or makes a new one, and sends it towards targetPoint.
	/// </summary>
	public Packet SpawnPacketFromPool(Vector3 pos, Quaternion rot, PacketPayload payload, int id, Node target, Vector3 targetPoint, Link link)
	{
		// The first packet whose GameObject is switched off is recycled; the pool only grows when
		// all are active.
		Packet p = packetPool.Find(idle => !idle.gameObject.activeSelf);
		if(p == null)
		{
			// A new packet is made from the target node's prefab, so target must be non-null
			// whenever no idle packet exists.
			p = ((GameObject)Instantiate(target.PacketPrefab)).GetComponent<Packet>();
			packetPool.Add(p);
		}
		p.transform.position = pos;
		p.transform.rotation = rot;
		p.id = id;
		p.target = target;
		p.targetPoint = targetPoint;
		p.link = link;
		p.SetPayload(payload);
		// Every field and the payload are set while the object is still inactive, so the packet is
		// fully configured before activation.
		p.gameObject.SetActive(true);
		return p;
	}

	



	

	/// <summary>
	/// In the demo tutorial this hands off entirely to GenerateDemoLevel; otherwise it rebuilds the
	/// full random network.
	/// </summary>
	public void GenerateTestLevel()
	{
		if(CS.master.tutorialSeq.demoTutorialEngaged)
		{
			GenerateDemoLevel();
		}
		else
		{

			Debug.Log("generating test level");

			GameObject[] existingNodes = GameObject.FindGameObjectsWithTag("node");

			foreach (GameObject existingNode in existingNodes)
			{
				// Destroyed at once: a Destroy at the end of the frame would leave the old nodes'
				// colliders to block placement and linking of the new ones.
				DestroyImmediate(existingNode);
			}



			
			// Radius of the sphere on which nodes are placed; it is also stored as the level and
			// crosshair distance.
			float distance = 25.0f; 

			CS.levelDist = distance;
			CS.networkCrosshairDist = distance;

			// With a distance of 25 the crosshair sits at 22.5, just inside the node sphere.
			CS.player.crosshair.SetDist(distance*0.90f, 0.5f,CrosshairTargetType.Nodes);

			// The level 4 nodes go first without requiring a neighbour, because forceNeighbor
			// needs an existing collider nearby. Later batches with forceNeighbor cluster around
			// them, and the forceNotNeighbor batches take the open space left over.
			SpawnNodes(4,1,distance,false,false);
			
			
			SpawnNodes(3,2,distance,true,false);
			SpawnNodes(2,3,distance,true,false);
			SpawnStructure(distance);
			SpawnStructure(distance);
			SpawnNodes(3,10,distance,false,true);
			SpawnNodes(2,30,distance,false,true);
			// The integer Range excludes its upper bound, so this batch holds 10 or 11 nodes.
			SpawnNodes(2,10+ UnityEngine.Random.Range(0,2),distance,true,false);
			SpawnNodes(1,120,distance,true,false);
			// Runs only after every batch has been placed, so each node sees all its eventual
			// neighbours.
			SetupLinks();
		}
	}
	


	/// <summary>
	/// Reduced layout for the demo tutorial: the same clearing and distance setup, with fewer
	/// batches and no structures.
	/// </summary>
	public void GenerateDemoLevel()
	{
			Debug.Log("generating DEMO level");
			
			GameObject[] existingNodes = GameObject.FindGameObjectsWithTag("node");
			
			foreach (GameObject existingNode in existingNodes)
			{
				DestroyImmediate(existingNode);
			}
			
			float distance = 25.0f; 
			
			CS.levelDist = distance;
			CS.networkCrosshairDist = distance;
			
			CS.player.crosshair.SetDist(distance*0.90f, 0.5f,CrosshairTargetType.Nodes);

			// A fixed seed makes every following Random call, including the curve offsets in
			// Linkup, repeat the same layout on each run.
			Random.seed = 1;
			SpawnNodes(4,1,distance,false,false);
			SpawnNodes(3,10,distance,false,true);
			SpawnNodes(2,20,distance,false,true);
			SpawnNodes(1,130,distance,true,false);
			SetupLinks();

	}
	
	/// <summary>
	/// Places a linked pair: a level 3 node, and a level 2 node about 20 degrees away on the same
	/// sphere. The level 3 node is excluded from auto-linking, so this link is its only one. The
	/// level 2 node is firewalled and iced.
	/// </summary>
	void SpawnStructure(float distance)
	{


		Vector3 pos1 = Vector3.zero;
		Vector3 pos2 = Vector3.zero;

		//find a spawn pos for the first 
		bool acceptable = false;
		int sanity = 50;
		while(!acceptable) //up to 50 turns
		{
			acceptable = true;
			// Only pos1 is tested: its height must stay within half the radius and nothing may lie
			// within 13 units.
			pos1 = UnityEngine.Random.onUnitSphere * distance;
			if(pos1.y < -distance*0.5f || pos1.y > distance*0.5f)
			{
				acceptable = false;
			}
			if(Physics.CheckSphere(pos1,13))
			{
				acceptable = false;
			}
			

			

			Quaternion baseRotation = Quaternion.LookRotation(pos1.normalized, Vector3.up);

			// A random direction scaled to length 20 is split into pitch and yaw, so the second
			// node is offset by 20 degrees in total from the first.
			Vector2 tempOffsetV2 = Random.insideUnitCircle.normalized*20;
			Quaternion offsetRotation = Quaternion.Euler(baseRotation.eulerAngles.x+tempOffsetV2.x,baseRotation.eulerAngles.y+tempOffsetV2.y,0); //rotate the offset by 20deg and project from that.
			
			MonoBehaviour.print(baseRotation.eulerAngles);
			
			

			
			// Rotating the forward axis by that offset rotation puts pos2 on the same sphere of
			// radius distance.
			pos2 = offsetRotation * Vector3.forward*distance; // second node

			sanity -= 1;

			if(sanity < 0)
			{
				break;
			}
		}


		// If all 51 attempts fail, the loop exits with acceptable false and no structure is made.
		if(acceptable)
		{
			Node n1 = null; //3
			Node n2 = null; //2
			
			// Only the yaw that faces the origin is kept, so the node stays upright while turned
			// toward the centre.
			GameObject n1go = (GameObject)Instantiate(nodePrefab, pos1,Quaternion.Euler(0,Quaternion.LookRotation(-pos1).eulerAngles.y,0));

			n1 = n1go.GetComponent<Node>();

			GameObject n2go = (GameObject)Instantiate(nodePrefab, pos2,Quaternion.Euler(0,Quaternion.LookRotation(-pos2).eulerAngles.y,0));

			n2 = n2go.GetComponent<Node>();
			
			n1.level = 3;
			n1.radius = 3;
			n2.level = 2;
			n2.radius = 2;
			
			
			n1go.transform.localScale = new Vector3(3,3,3);
			n2go.transform.localScale = new Vector3(2,2,2);
			

			n1.moneyLevel = 2;
			// SetupLinks skips any pair that involves this node, so it keeps only the link made
			// below.
			n1.disableAutoLink = true;

			n1.internalFirewall = true;

			n2.emittingFirewall = true;
			n2.internalFirewall = true;

			n2.iced = true;
			
			Linkup(n1,n2);
		}

		
	
	}

	/// <summary>
	/// Tries to place num nodes of one level. For each node it samples random spots on the sphere
	/// until one passes the checks for that level, then builds the node and decides its firewall
	/// and money flags. Failed placements are skipped and only logged through the success count.
	/// </summary>
	void SpawnNodes(int level, int num, float distance, bool forceNeighbor, bool forceNotNeighbor) //NOTES: force not neighbor must be false for 4s, as firewallness is forced.
	{
		float fwSpaceBuffer = 5;
		float fwSpace = fwSpaceBuffer;

		// moneySpacing is the gap between money nodes after the first, and moneyCountdown counts
		// down to the first one. Level 1 gives the first at the 5th node and then one every 8 nodes.
		float moneySpacing = 8;
		if (level == 2)
		{
			moneySpacing = 4;
		}
		if(level == 3)
		{
			moneySpacing = 3;
		}
		float moneyCountdown = 5;
		if (level == 2)
		{
			moneyCountdown = 2;
		}


		// Minimum clear radius: about 2.67 for level 1, 4.67 for level 2 and 6.67 for level 3.
		float safeDist = 8.0f/3.0f + (level-1)*2;
		
		// Neighbour radius: 6.5, 7.5 and 8.5 for levels 1 to 3.
		float linkableDist = 6.5f + (level-1)*1;
		int successes = 0;
		for(int ii = 0; ii < num; ii =ii +1)
		{
			
			//find a spawn pos
			bool acceptable = false;
			Vector3 pos = Vector3.zero;
			// Attempt budget per node: 50 by default, 500 when isolation is required, and 5000 for
			// level 4 and above.
			int sanity = 50;
			if(forceNotNeighbor)
			{
				sanity = 500;
			}

			if(level >= 4)
			{
				sanity = 5000;
			}
			while(!acceptable) //up to 50 turns
			{
				acceptable = true;
				
				// A random point on the sphere; each attempt starts from a fresh point.
				pos = Random.onUnitSphere * distance;
				
				
				//acceptability conditions
				
				
				
				if(level == 1)
				{
					
					//for 1s, same vertical range as 2s.

					if(pos.y < -distance*0.7f || pos.y > distance*0.7f)
					{
						acceptable = false;
						
					}

				
					//we can't spawn too close by something, and we have to spawn closeby something.
					if(Physics.CheckSphere(pos,safeDist) || (!Physics.CheckSphere(pos,linkableDist) && forceNeighbor) || (Physics.CheckSphere(pos,linkableDist*1.5f) && forceNotNeighbor))
					{
						acceptable = false;
						
						
					}
				

				}
				
			
				if(level == 2)
				{
					//for 2s, pretty high vertical range: peaks full torus.
					if(pos.y < -distance*0.7f || pos.y > distance*0.7f)
					{
						acceptable = false;
						
					}

					
					// The spot is rejected if anything lies within safeDist. It is also rejected
					// if forceNeighbor is set and nothing lies within linkableDist, or if
					// forceNotNeighbor is set and something lies within 1.5 times linkableDist,
					// for example 11.25 at level 2.
					if(Physics.CheckSphere(pos,safeDist) || (!Physics.CheckSphere(pos,linkableDist) && forceNeighbor) || (Physics.CheckSphere(pos,linkableDist*1.5f) && forceNotNeighbor))
					{
						acceptable = false;
						
						
					}
				}
				
				if(level == 3)
				{
					//for 3s, same vertical range as 2s.
					if(pos.y < -distance*0.7f || pos.y > distance*0.7f)
					{
						acceptable = false;
						
					}
					
					//we can't spawn too close by something, and we have to spawn closeby something.
					if(Physics.CheckSphere(pos,safeDist) || (!Physics.CheckSphere(pos,linkableDist) && forceNeighbor) || (Physics.CheckSphere(pos,linkableDist*1.5f) && forceNotNeighbor))
					{
						acceptable = false;
						
						
					}
					
				}
				if(level == 4)
				{
					
					//for 4s, narrow vertical range, in front.
					if(pos.y < -distance*0.15f || pos.y > distance*0.3f)
					{
						acceptable = false;
						
					}

					// The angle is measured on the horizontal plane, so level 4 nodes stay within
					// 70 degrees either side of the +Z axis.
					if(Vector3.Angle(Vector3.forward, new Vector3(pos.x,0,pos.z)) > 70)
					{
						acceptable = false;
					}
					
					
				}
				if(level > 4)
				{
					// Any level above 4 always uses the fixed point (0, 0, 30) for a distance of
					// 25, so only the clearance test below can reject it.
					pos = Vector3.forward*distance*1.2f;
				}


				// Applies to every level: nothing may lie within 10/3 units. For level 4 this is
				// the only spacing check.
				if(Physics.CheckSphere(pos,10.0f/3.0f))
				{
					acceptable = false;
				}

				sanity -= 1;
				
				// After the budget runs out, the loop stops with acceptable false and this node is
				// skipped.
				if(sanity < 0)
				{
					MonoBehaviour.print("SANITY CHECK FAILED ON LEVELGEN LEVEL " + level);
					break;
				}
			}



			if(acceptable)
			{
				Node n = null;

				//make node base
				if(level == 1)
				{
				
				
					GameObject nodego = (GameObject)Instantiate(nodePrefab, pos,Quaternion.Euler(0,Quaternion.LookRotation(-pos).eulerAngles.y,0));
				
					n = nodego.GetComponent<Node>();
					n.level = level;
					nodego.transform.localScale = new Vector3(1,1,1);
					n.radius = 1;

				}
				else if(level == 2)
				{
				
				
					GameObject nodego = (GameObject)Instantiate(nodePrefab, pos,Quaternion.Euler(0,Quaternion.LookRotation(-pos).eulerAngles.y,0));
				
					n = nodego.GetComponent<Node>();
					n.level = level;
					nodego.transform.localScale = new Vector3(2,2,2);
					n.radius = 2;



					// Outside the demo, isolated level 2 nodes both hold and emit a firewall.
					if(forceNotNeighbor && !CS.master.tutorialSeq.demoTutorialEngaged)
					{
						n.internalFirewall = true;
						n.emittingFirewall = true;
					}
					else
					{
						n.internalFirewall = true;
						
						// fwSpace starts at 5, so every fifth firewalled level 2 node in this call
						// loses its internal firewall. In the demo the counter is never reset, so
						// all of them keep it.
						fwSpace -= 1;
						if(fwSpace <= 0 && !CS.master.tutorialSeq.demoTutorialEngaged)
						{
							fwSpace += fwSpaceBuffer;
							n.internalFirewall = false;
						}
					}
					
				}
				else if(level == 3)
				{
			
					GameObject nodego = (GameObject)Instantiate(nodePrefab, pos,Quaternion.Euler(0,Quaternion.LookRotation(-pos).eulerAngles.y,0));
					n = nodego.GetComponent<Node>();
					n.level = level;
					nodego.transform.localScale = new Vector3(3,3,3);
					n.radius = 3;
					n.emittingFirewall = true;
					n.internalFirewall = true;

				}else if(level == 4)
				{
					
					GameObject nodego = (GameObject)Instantiate(nodePrefab, pos,Quaternion.Euler(0,Quaternion.LookRotation(-pos).eulerAngles.y,0));
					n = nodego.GetComponent<Node>();
					n.level = level;
					nodego.transform.localScale = new Vector3(5,5,5);
					n.radius = 5;
					n.emittingFirewall = true;
					n.internalFirewall = true;
				

				}else
				{
					GameObject nodego = (GameObject)Instantiate(nodePrefab, pos,Quaternion.Euler(0,Quaternion.LookRotation(-pos).eulerAngles.y,0));
					n = nodego.GetComponent<Node>();
					n.level = level;
					nodego.transform.localScale = new Vector3(15,15,15);
					n.radius = 15;
					n.emittingFirewall = true;
					n.internalFirewall = true;
					
					
				}
				
			
				//decide stuff
				
				moneyCountdown -= 1;
				// The countdown drops only for nodes that were actually placed; level 3 and above
				// never get money here.
				if(moneyCountdown <= 0 && level < 3)
				{
					// A level 2 node without an internal firewall gets no money, and the countdown
					// stays at or below zero, so the next node is tried instead.
					if(level < 2 || n.internalFirewall)
					{
						n.moneyLevel = 1;
						moneyCountdown += moneySpacing;
					}
					
				}
				
				if(level > 2) 
				{
					fwSpace -= 1;
					if(fwSpace <= 0 )
					{
						fwSpace += fwSpaceBuffer;
					}
				}
				
				
				
				
				
				successes += 1;
			}
			
			
			
		}

		MonoBehaviour.print(successes);
		
	
		
	}

	/// <summary>
	/// Links each node to every other node whose collider falls within 6.5 plus its level, for
	/// example 7.5 for level 1. Any pair involving a node with disableAutoLink is skipped.
	/// </summary>
	void SetupLinks()
	{

		GameObject[] nodes = GameObject.FindGameObjectsWithTag("node");
		foreach(GameObject node in nodes)
		{
			Node thisNode = node.GetComponent<Node>();
			
			// The overlap can return colliders without a Node component; those give null below and
			// are ignored.
			Collider[] possibleNodes = Physics.OverlapSphere( node.transform.position, 6.5f+thisNode.level );
			
			foreach(Collider possibleNode in possibleNodes)
			{




				if(possibleNode != node.collider)
				{
					
					Node otherNode = possibleNode.gameObject.GetComponent<Node>();
					
					
					// Linkup fills both neighbour lists. When the second node of a pair is visited
					// later, the pair is already recorded, so each pair is linked once.
					if(otherNode != null && !thisNode.neighbors.Contains(otherNode) &&!thisNode.disableAutoLink && !otherNode.disableAutoLink)
					{
							Linkup(thisNode, otherNode);
					}
				}

			}
		}

	}
	/// <summary>
	/// Records a two-way connection, then builds a Bezier spline between points on the two node
	/// surfaces. Three static meshes are extruded along it and stored on the Link.
	/// </summary>
	void Linkup(Node n1, Node n2)
	{
		GameObject linkgo = (GameObject)Instantiate(linkPrefab);
		
		Link link = linkgo.GetComponent<Link>();
		link.node1 = n1; link.node2 = n2;
		n2.neighbors.Add(n1);
		n1.neighbors.Add(n2);

		n1.links.Add(link);
		n2.links.Add(link);

		Vector3[] cps = new Vector3[2];
		// One counter serves both angle searches, so together they get about 100 retries.
		int failsafesanity = 0;

		Vector3 diff = (n2.transform.position - n1.transform.position);
		
		Vector3 angle = diff.normalized;

		// The random offset lies in the plane facing the line from the player to the node, so the
		// curve bends sideways as seen by the player.
		angle += Quaternion.LookRotation(n1.transform.position - CS.player.transform.position) * Random.insideUnitCircle;

		
		// Retries until the bent direction is 5 to 50 degrees from the straight line. If the
		// retries run out, the last try is used.
		while(Vector3.Angle(angle, diff) > 50 || Vector3.Angle(angle, diff) < 5)
		{
			angle = diff.normalized;
			angle += Quaternion.LookRotation(n1.transform.position - CS.player.transform.position) * Random.insideUnitCircle;
			failsafesanity++;
			if(failsafesanity % 100 == 0)
			{
				MonoBehaviour.print(failsafesanity);
			}
			if(failsafesanity > 100)
			{
				MonoBehaviour.print("\n\n\nCOULDN'T FIND A WORKING ANGLE\n\n\n");
				break;
			}
		}

		// Contact point on n1's surface, found by going radius units from its centre along the
		// bent direction.
		cps[0] = angle.normalized*n1.radius + n1.transform.position;

		diff = (n1.transform.position - n2.transform.position);
		
		angle = diff.normalized;

	angle += Quaternion.LookRotation(n2.transform.position - CS.player.transform.position) * Random.insideUnitCircle;
		while(Vector3.Angle(angle, diff) > 50 || Vector3.Angle(angle, diff) < 5)
		{
			angle = diff.normalized;
			angle += Quaternion.LookRotation(n2.transform.position - CS.player.transform.position) * Random.insideUnitCircle;

			failsafesanity++;
			if(failsafesanity % 100 == 0)
			{
				MonoBehaviour.print(failsafesanity);
			}
			if(failsafesanity > 100)
			{
				MonoBehaviour.print("\n\n\nCOULDN'T FIND A WORKING ANGLE\n\n\n");
				break;
			}
		}
		cps[1] = angle.normalized*n2.radius + n2.transform.position;

		CurvySpline spline = CurvySpline.Create();
		spline.Interpolation = CurvyInterpolation.Bezier;
		spline.transform.position = cps[0];
		spline.Add(cps);
		// Each control point faces its own node and is then turned 90 degrees, one each way, to
		// set how the Bezier curve leaves each end.
		spline.ControlPoints[0].transform.LookAt(n1.transform.position);
		spline.ControlPoints[1].transform.LookAt(n2.transform.position);
		
		spline.ControlPoints[0].transform.rotation *= Quaternion.Euler(0,90,0);
		spline.ControlPoints[1].transform.rotation *= Quaternion.Euler(0,-90,0);
		
		spline.Granularity = 10;
		// Automatic refresh is off, and the spline is built once, immediately, so the mesh
		// builders below have a finished curve.
		spline.AutoRefresh = false;
		spline.RefreshImmediately();
		

		
		// The thin base tube (width 0.04) is visible. The wider security effect tube and the ice
		// tube are built the same way but start hidden.
		SplinePathMeshBuilder pathFancy = SplinePathMeshBuilder.Create();
		pathFancy.transform.position = cps[0];
		pathFancy.Spline = spline;
		pathFancy.CapShape = SplinePathMeshBuilder.MeshCapShape.NGon;
		pathFancy.CapSegments = 3;
		pathFancy.CapWidth = 0.04f;
		pathFancy.gameObject.renderer.material = CS.master.mats.LinkBaseMat;
		
		pathFancy.AutoRefresh = false;
		pathFancy.ExtrusionParameter = 1f;
		pathFancy.Refresh();
		
		SplinePathMeshBuilder pathEffect = SplinePathMeshBuilder.Create();
		pathEffect.transform.position = cps[0];
		pathEffect.Spline = spline;
		pathEffect.CapShape = SplinePathMeshBuilder.MeshCapShape.NGon;
		pathEffect.CapSegments = 5;
		pathEffect.CapWidth = 0.35f; //0.35
		pathEffect.gameObject.renderer.material = CS.master.mats.LinkSecurityEffectMat;
		pathEffect.AutoRefresh = false;
		pathEffect.ExtrusionParameter = 2f;
		pathEffect.Refresh();


		SplinePathMeshBuilder pathIce = SplinePathMeshBuilder.Create();
		pathIce.transform.position = cps[0];
		pathIce.Spline = spline;
		pathIce.CapShape = SplinePathMeshBuilder.MeshCapShape.NGon;
		pathIce.CapSegments = 3;
		pathIce.CapWidth = 0.05f;
		pathIce.gameObject.renderer.material = CS.master.mats.LinkIceMat;

		pathIce.AutoRefresh = false;
		pathIce.ExtrusionParameter = 1f;
		pathIce.Refresh();

		
		// The link is placed at the first contact point before the meshes are parented, so they
		// keep their world positions.
		link.transform.position = cps[0];
		link.node1ContactPoint = cps[0];
		link.node2ContactPoint = cps[1];

		link.MainMesh = pathFancy.gameObject;
		pathFancy.transform.parent = link.transform;
		// The builders are disabled after one Refresh, so the extruded meshes stay static.
		pathFancy.gameObject.GetComponent<SplinePathMeshBuilder>().enabled = false;
		link.EffectMesh = pathEffect.gameObject;
		link.EffectMesh.SetActive(false);

		pathEffect.transform.parent = link.transform;

		pathEffect.gameObject.GetComponent<SplinePathMeshBuilder>().enabled = false;

		link.IceMesh = pathIce.gameObject;
		link.IceMesh.SetActive(false);

		pathIce.transform.parent = link.transform;

		pathIce.gameObject.GetComponent<SplinePathMeshBuilder>().enabled = false;

		
		
		spline.transform.parent = link.transform;

		
		link.Spline = spline;
		


		// Reparenting keeps the world scale by adjusting the local scale; resetting it to one
		// makes every part follow the link's own scale.
		spline.transform.localScale = Vector3.one;
		pathFancy.transform.localScale = Vector3.one;
		pathEffect.transform.localScale = Vector3.one;
		pathIce.transform.localScale = Vector3.one;

	
	}
}

/*
 * Drives the player rig: turning the view, flying into and out of network nodes, and holding and
 * firing four kinds of item (hacks, viruses or logic bombs, worms and cracks) that are parented to
 * the player and laid out in a row. Entering a node runs MoveToNode, then iTween's callback
 * ActuallyEnteredNode, then FrameAfterEntering one frame later, which swaps the node's meshes,
 * builds the puzzle and sets layer to Node. Exiting mirrors this through ExitNode,
 * ActuallyExitedNode and FrameAfterExiting. GlitchOut fades in a distortion effect, fades out
 * global volume and reloads the base scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour {

	public GameObject OculusCamera;
	public Crosshair crosshair;
	public Highlight highlight;
	public Audio audio;
    public DataView dataView;

	public GameObject HackProjectilePrefab, LogicBombPrefab;

    public GameObject SystemFailureMessage;

    public GlitchEffect glitchRight;
    public GlitchEffect glitchLeft;

    public AudioDistortionFilter distortion;

    /// <summary>
    /// Single-camera counterparts; Awake copies them over the main fields when CS.singleCameraMode
    /// is set, so the rest of the class uses whichever set is active.
    /// </summary>
    public GameObject SingleCameraContainer;
    public GameObject SingleCamera;
    public Crosshair SCcrosshair;
    public Audio SCaudio;
    public DataView SCdataView;
    public GlitchEffect SCglitchRight;
    public GlitchEffect SCglitchLeft;
    public AudioDistortionFilter SCdistortion;

    [System.NonSerialized]
    public int hacksUsed = 0;
    [System.NonSerialized]
    public int wormsOwned = 0;
    [System.NonSerialized]
    public int virusesOwned = 0;
    [System.NonSerialized]
    public int jammersOwned = 0;
    [System.NonSerialized]
    public int destroyersOwned = 0;
    [System.NonSerialized]
    public int cracksOwned = 0;

    /// <summary>
    /// Held item objects, each a child of the player and laid out by AdjustItemPositions; index 0
    /// is the next one fired. Viruses, worms and cracks also have separate owned counters that gate
    /// their use.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> viruses = new List<GameObject>();
    [System.NonSerialized]
    public List<GameObject> hacks = new List<GameObject>();
    /// <summary>
    /// Hacks fired inside the current node; EquipItem moves them back into hacks, so fired hacks
    /// are reused rather than destroyed.
    /// </summary>
    [System.NonSerialized]
    public List<GameObject> usedHacks = new List<GameObject>();
    [System.NonSerialized]
    public List<GameObject> cracks = new List<GameObject>();
    [System.NonSerialized]
    public List<GameObject> worms = new List<GameObject>();

    [System.NonSerialized]
    public ItemType equippedItem = ItemType.None;
    /// <summary>
    /// Item equipped before entering a node; entering forces Hack and exiting restores this one.
    /// </summary>
    private ItemType lastOutsideItem = ItemType.None;

    [System.NonSerialized]
    public int hacksOwned = 1;
    [System.NonSerialized]
    public float money = 10, hackCost = 4, virusCost = 1, wormCost = 8, crackCost = 2;
    [System.NonSerialized]
    public float hackCostMax = 512, virusCostMax = 128, wormCostMax = 1024, crackCostMax = 256;

    [System.NonSerialized]
    public Node currentNode;

    [System.NonSerialized]
    public CSLayer layer = CSLayer.Network;

    private bool zoomingIn = false, returning = false;

    void Awake()
    {
        if(CS.singleCameraMode)
        {
            OculusCamera.SetActive(false);
            SingleCameraContainer.SetActive(true);
            crosshair = SCcrosshair;
            audio = SCaudio;
            dataView = SCdataView;
            glitchRight = SCglitchRight;
            glitchLeft = SCglitchLeft;
            distortion = SCdistortion;
            
        }

        if(CS.trailerMode)
        {
            crosshair.gameObject.SetActive(false);
            highlight.gameObject.SetActive(false);
        }

        if(CS.powerTestingMode)
        {
            money = 9001;
        }
    }

    void Start()
    {
        // Each starting hack is scaled to zero, so it stays hidden until EquipItem selects hacks.
        for (int i = 0; i < hacksOwned; i++)
        {
            GameObject newHack = (GameObject)Instantiate(HackProjectilePrefab, gameObject.transform.position, gameObject.transform.rotation);
            iTween.ScaleTo(newHack, iTween.Hash("scale", Vector3.zero, "time", 1, "name", "itemscale"));
            CS.player.AddHack(newHack);
        }
    }

    void Update()
    {

        // The Horizontal axis turns the player by up to 200 degrees per second around Y.
        float rotation = Input.GetAxis("Horizontal") * 200;

        transform.Rotate(0f, rotation * Time.deltaTime, 0f);

        if(CS.singleCameraMode)
        {
            if (Input.GetKey(KeyCode.E))
            {
                // Holding E gives an automatic orbit: yaw grows 5 degrees per real second from
                // 180, and pitch swings by up to 10 degrees with a period of 8π, about 25 seconds.
                gameObject.transform.rotation = Quaternion.Euler(Mathf.Sin(Time.realtimeSinceStartup / 4) * 10, Time.realtimeSinceStartup * 5 + 180, 0);
            }
            else
            {
                // Mouse movement adds pitch and yaw at 0.3 degrees per axis unit; the current Z
                // angle is rotated back out each frame to keep the view from rolling.
                gameObject.transform.Rotate(Input.GetAxis("Mouse Y") * -2 * 0.15f, Input.GetAxis("Mouse X") * 2 * 0.15f, -gameObject.transform.rotation.eulerAngles.z);
            }
        }

    }

	/// <summary>
	/// These checks gate input by layer: entering nodes and editing hack vertices happen on the
	/// network layer, and firing hacks happens only inside a node.
	/// </summary>
	public bool eligibleToEnterNodes()
	{
		if (layer == CSLayer.Network && !CS.master.storeUI.open && crosshair.target == CrosshairTargetType.Nodes)
		{
            return true;
		}
		return false;
	}

	public bool eligibleToFireHacks()
	{
		if (layer == CSLayer.Node && hacksUsed < hacksOwned && crosshair.target == CrosshairTargetType.Node3s)
		{
            return true;
        }
		return false;
	}

	public bool eligibleToEditHackVertices()
	{
		if (layer == CSLayer.Network && virusesOwned > 0 && equippedItem == ItemType.Virus && crosshair.target == CrosshairTargetType.HackVerts)
		{
            return true;
        }
		return false;
	}

	public void MoveToNode(Node node)
	{

        if (CS.master.tutorialSeq.demoTutorialEngaged)
        {
            if (CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.EnterFirstNode || CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.EnterSecondNode)
            {
                CS.master.tutorialSeq.RetractAllNodeHighlights();
            }
        }

		currentNode = node;

		zoomingIn = true;

		CS.LockInput(3);

        Vector3 verticalOffset = Vector3.zero;

        if (CS.singleCameraMode)
        {
            verticalOffset = new Vector3(0, -0.75f, 0);
        }

		// The target lies on the line from the node towards the player, radius + 1 from the node's
		// centre, so the player stops just outside it. A node at the origin with radius 2 and a
		// player at (0,0,10) gives (0,0,3); single-camera mode lowers this by 0.75.
		iTween.MoveTo(gameObject, iTween.Hash("position", node.transform.position - (node.transform.position - gameObject.transform.position).normalized * (node.radius + 1) + verticalOffset, "time", 2, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "ActuallyEnteredNode"));

		audio.EnterNodeSource.Play();
	}

	private void ActuallyEnteredNode()
	{
        if (CS.master.tutorialSeq.demoTutorialEngaged)
        {
            if (CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.EnterFirstNode || CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.EnterSecondNode)
            {
                CS.master.tutorialSeq.RetractAllNodeHighlights();
            }
        }

        zoomingIn = false;

        lastOutsideItem = equippedItem;
        EquipItem(ItemType.Hack);
        // The flash colour shows the node's state: captured, with an internal firewall, or
        // neither.
        if (currentNode.captured)
        {
            CS.master.FlashFullScreenColor(CS.Royal, 0.5f, 1f);
        }
        else if (currentNode.internalFirewall)
        {
            CS.master.FlashFullScreenColor(CS.Azure, 0.5f, 1f);
        }
        else
        {
            CS.master.FlashFullScreenColor(CS.Golden, 0.5f, 1f);
        }
        if (currentNode == null)
        {
            ActuallyExitedNode();
        }
        else
        {
            audio.ActivateNodeAudioFilters();
            // The rest of the entry, including the layer switch, runs one frame later in
            // FrameAfterEntering.
            StartCoroutine(FrameAfterEntering());

            CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.EnterFirstNode);
            CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.EnterSecondNode);
        }

	}

	private IEnumerator FrameAfterEntering()
	{
		yield return 0;

        Vector3 verticalOffset = Vector3.zero;

        if (CS.singleCameraMode)
        {
            verticalOffset = new Vector3(0, -0.75f, 0);
        }

		// The player moves to the node's centre while the outside meshes are hidden and only
		// InsideMesh shows.
		gameObject.transform.position = currentNode.transform.position + verticalOffset;

        currentNode.InsideMesh.SetActive(true);
		currentNode.MainMesh.SetActive(false);
        currentNode.FortifiedMesh.SetActive(false);
        
        currentNode.OutlineMesh.SetActive(false);
        currentNode.OutlineMaskMesh.SetActive(false);
        currentNode.ShieldOutlineMaskMesh.SetActive(false);
        currentNode.ShieldOutlineMesh.SetActive(false);

        currentNode.MoneyMesh.SetActive(false);

		CS.master.puzzle.GenerateNodePuzzle(currentNode);


		// The layer becomes Node only after the puzzle exists, and only then can
		// eligibleToFireHacks pass.
		layer = CSLayer.Node;

		// The crosshair rests at 90% of the node radius, inside the node, and now targets Node3s.
		crosshair.SetDist(currentNode.radius * 0.9f, 0.5f, CrosshairTargetType.Node3s);
	}

	public void ExitNode()
	{
		audio.ExitNodeSource.Play();

		CS.LockInput(2);

        Vector3 verticalOffset = Vector3.zero;

        if (CS.singleCameraMode)
        {
            verticalOffset = new Vector3(0, -0.75f, 0);
        }

		// The player moves from the node towards the world origin, to radius - 0.5 from its
		// centre: a node at (0,0,20) with radius 2 gives (0,0,18.5). The move ends in
		// ActuallyExitedNode.
		iTween.MoveTo(gameObject, iTween.Hash("position", currentNode.transform.position - currentNode.transform.position.normalized * (currentNode.radius - 0.5f) + verticalOffset, "time", 1f, "easetype", iTween.EaseType.easeInCubic, "oncomplete", "ActuallyExitedNode"));
	}

	private void ActuallyExitedNode()
	{
        print("BAH1");
        print(currentNode.hackAttempted);
        print(currentNode.alerted);
        // A node where a hack was fired but which is not yet alerted starts its alert when the
        // player leaves.
        if (currentNode.hackAttempted && !currentNode.alerted)
        {
            print("BAH");
            currentNode.StartAlert();
        }

		// The player then glides back to the world origin over 2.5 s.
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", 2.5f, "easetype", iTween.EaseType.easeOutCubic));

        if (currentNode.captured)
        {
            CS.master.FlashFullScreenColor(CS.Royal, 0.5f, 1f);
        }
        else if (currentNode.internalFirewall)
        {
            CS.master.FlashFullScreenColor(CS.Azure, 0.5f, 1f);
        }
        else
        {
            CS.master.FlashFullScreenColor(CS.Golden, 0.5f, 1f);
        }

		audio.DeactivateNodeAudioFilters();

		// Restoring the outside item also returns fired hacks to the hacks list (see EquipItem).
		EquipItem(lastOutsideItem);

		StartCoroutine(FrameAfterExiting());

        CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.ExitFirstNode);
        CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.ExitSecondNode);
	}

	private IEnumerator FrameAfterExiting()
	{
		yield return 0;

		// The layer and crosshair are reset even if currentNode is already null.
		if (currentNode != null)
		{
			currentNode.InsideMesh.SetActive(false);
			currentNode.MainMesh.SetActive(true);
            
            currentNode.OutlineMesh.SetActive(true);
            currentNode.OutlineMaskMesh.SetActive(true);
            currentNode.ShieldOutlineMaskMesh.SetActive(true);
            currentNode.ShieldOutlineMesh.SetActive(true);

            // The money and fortified meshes return only when the node's state calls for them.
            if (currentNode.moneyLevel > 0)
            {
                currentNode.MoneyMesh.SetActive(true);
            }

            if (currentNode.fortified)
            {
                currentNode.FortifiedMesh.SetActive(true);
            }

			CS.master.puzzle.CleanUpPuzzle();

			// UseHackOn writes to currentNode, so it is meant to run only between entering and
			// this point.
			currentNode = null;
		}
		layer = CSLayer.Network;
		crosshair.SetDist(CS.levelDist * 0.9f, 0.5f, CrosshairTargetType.Nodes);
	}

    public void TurnOnDataView()
    {
        dataView.gameObject.SetActive(true);
        CS.master.FlashFullScreenColor(new Color(0, 0.75f, 0), 0.1f, 0.5f);
    }

    public void TurnOffDataView()
    {
        dataView.gameObject.SetActive(false);
        CS.master.FlashFullScreenColor(Color.black, 0.05f, 0.25f);
    }

	/// <summary>
	/// Fires the first hack along a three-point curve that bends through a point 0.75 ahead of the
	/// pointer, shrinking it to zero over the same 0.4 s. The remaining hacks are laid out again at
	/// once. Setting hackAttempted makes ActuallyExitedNode alert the node later.
	/// </summary>
	public void UseHackOn(Node3 node3)
	{
        if (hacks.Count > 0 && node3 != null)
        {
            CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.FireFirstHack);
            CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.FireSecondHack);

            GameObject hack = hacks[0];
            hacks.RemoveAt(0);
            usedHacks.Add(hack);
            AdjustItemPositions(hacks, 0.2f);

            iTween.ScaleTo(hack, iTween.Hash("scale", Vector3.zero, "time", 0.4f, "easetype", iTween.EaseType.easeInQuad));
            Vector3[] path = new Vector3[3];
            path[0] = hack.transform.position;
            path[2] = node3.transform.position;
            path[1] = CS.master.pointer.transform.position + CS.master.pointer.transform.forward * 0.75f;
            // The Node3 captures the node when the flight ends, as ApplyCrack does for a crack.
            iTween.MoveTo(hack, iTween.Hash("path", path, "time", 0.4f, "easetype", iTween.EaseType.linear, "oncomplete", "ApplyHack", "oncompletetarget", node3.gameObject));

            currentNode.hackAttempted = true;

            audio.FireHackSource.Play();
        }
	}

	public void UseCrackOn(Node node)
	{
        // The check uses cracksOwned while the object comes from cracks, so the counter and the
        // list are expected to match; AddCrack changes only the list.
        if (cracksOwned > 0)
        {
            cracksOwned--;
            GameObject crack = cracks[0];
            cracks.RemoveAt(0);
            // Unparenting lets the crack fly in world space instead of following the player.
            crack.transform.parent = null;
            AdjustItemPositions(cracks, 0.2f);
            crack.transform.LookAt(node.transform);
            iTween.MoveTo(crack, iTween.Hash("position", node.transform.position, "time", 1, "delay", 0f, "easetype", iTween.EaseType.linear, "oncomplete", "ApplyCrack", "oncompletetarget", node.gameObject));
            // Destruction at 1.55 s leaves the 1 s flight time to finish and run ApplyCrack on the
            // node.
            StartCoroutine(DestroyAfterDelay(crack, 1.55f));

            audio.FireHackSource.Play();
        }
	}

	public void UseVirusOn(Node node)
	{
        if (virusesOwned > 0)
        {
            // Only captured nodes accept a virus. During the demo tutorial, only the tutorial's
            // captured node is accepted unless the phase is FireLogicBomb, in which case any
            // captured node is.
            if (node == null)
                return;
            if (!node.captured)
                return;
            if (CS.master.tutorialSeq.demoTutorialEngaged)
            {
                if(node != CS.master.tutorialSeq.capturedNode && CS.master.tutorialSeq.currentDemoPhase != DemoTutPhase.FireLogicBomb)
                {
                    return;
                }
            }
            // The tutorial diagram is shrunk on every virus use, whether or not the tutorial is
            // running.
            iTween.ScaleTo(CS.master.tutorialSeq.ControlDiagramY, iTween.Hash("scale", Vector3.zero, "time", 0.5f));

            virusesOwned--;
            GameObject virus = viruses[0];
            viruses.RemoveAt(0);
            virus.transform.parent = null;
            AdjustItemPositions(viruses, 0.3f);

            // In the FireLogicBomb phase the node runs InstallDestructoVirus on arrival instead of
            // InstallVirus.
            if (CS.master.tutorialSeq.demoTutorialEngaged)
            {
                if(CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.FireLogicBomb)
                {
                    iTween.MoveTo(virus, iTween.Hash("position", node.transform.position, "time", 1, "easetype", iTween.EaseType.linear, "oncomplete", "InstallDestructoVirus", "oncompletetarget", node.gameObject));
                }
                else
                {
                    iTween.MoveTo(virus, iTween.Hash("position", node.transform.position, "time", 1, "easetype", iTween.EaseType.linear, "oncomplete", "InstallVirus", "oncompletetarget", node.gameObject));
                }
            }
            else
            {
                iTween.MoveTo(virus, iTween.Hash("position", node.transform.position, "time", 1, "easetype", iTween.EaseType.linear, "oncomplete", "InstallVirus", "oncompletetarget", node.gameObject));
            }
            // The 1.05 s delay lets the 1 s flight and its install callback run before the virus
            // is destroyed.
            StartCoroutine(DestroyAfterDelay(virus, 1.05f));
            
            audio.FireVirusSource.Play();   

            if (CS.master.tutorialSeq.currentDemoPhase == DemoTutPhase.FireLogicBomb)
            {
                CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.FireLogicBomb);
            }
            else
            {
                CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.FireVirus);
            }
        }
	}

    public void UseWormOn(Node node)
	{
        if (wormsOwned > 0)
        {
            wormsOwned--;
            GameObject worm = worms[0];
            worms.RemoveAt(0);
            worm.transform.parent = null;
            AdjustItemPositions(worms, 0.2f);
            // With no oncompletetarget, ActivateSelf runs on the worm itself, which learns its
            // target through Worm.currentNode; the worm is not destroyed here.
            iTween.MoveTo(worm, iTween.Hash("position", node.transform.position, "time", 1, "easetype", iTween.EaseType.linear, "oncomplete", "ActivateSelf"));
            Worm wormScript = worm.GetComponent<Worm>();
            wormScript.currentNode = node;

            audio.FireHackSource.Play();
        }
	}

	/// <summary>
	/// Besides recording the type, this returns every fired hack to hacks and snaps the row into
	/// place with time 0. It then grows items of the chosen type to 0.1 scale and shrinks all
	/// others to zero over 1 s; ItemType.None hides every item.
	/// </summary>
	public void EquipItem(ItemType type)
	{
		equippedItem = type;

        foreach (GameObject hack in usedHacks)
        {
            hacks.Add(hack);
        }

        usedHacks = new List<GameObject>();

        AdjustItemPositions(hacks, 0.2f, 0);

		foreach (GameObject hack in hacks)
		{
            if(type == ItemType.Hack)
            {
                iTween.ScaleTo(hack, iTween.Hash("scale", Vector3.one * 0.1f, "time", 1, "name", "itemscale"));
            }
            else
            {
                iTween.ScaleTo(hack, iTween.Hash("scale", Vector3.zero, "time", 1, "name", "itemscale"));
            }
		}

		foreach (GameObject virus in viruses)
		{
			if (type == ItemType.Virus)
			{
				iTween.ScaleTo(virus, iTween.Hash("scale", Vector3.one * 0.1f, "time", 1, "name", "itemscale"));
			}
			else
			{
				iTween.ScaleTo(virus, iTween.Hash("scale", Vector3.zero, "time", 1, "name", "itemscale"));
			}
		}

        foreach (GameObject worm in worms)
        {
            if (type == ItemType.Worm)
            {
                iTween.ScaleTo(worm, iTween.Hash("scale", Vector3.one * 0.1f, "time", 1, "name", "itemscale"));
            }
            else
            {
                iTween.ScaleTo(worm, iTween.Hash("scale", Vector3.zero, "time", 1, "name", "itemscale"));
            }
        }

	    foreach (GameObject crack in cracks)
	    {
	        if (type == ItemType.Crack)
	        {
	            iTween.ScaleTo(crack, iTween.Hash("scale", Vector3.one * 0.1f, "time", 1, "name", "itemscale"));
	        }
	        else
	        {
	            iTween.ScaleTo(crack, iTween.Hash("scale", Vector3.zero, "time", 1, "name", "itemscale"));
	        }
	    }
	}

	/// <summary>
	/// Lays the items out in a centred row in the player's local space, 0.6 below and 0.5 ahead: 3
	/// items with spacing 0.2 get x of -0.2, 0 and 0.2. The earlier itemmove tween is stopped first
	/// so it cannot compete with the new move.
	/// </summary>
	private void AdjustItemPositions(List<GameObject> list, float spacing)
	{
		for (int i = 0; i < list.Count; i++)
		{
			GameObject item = list[i];
            iTween.StopByName(item, "itemmove");
			iTween.MoveTo(item, iTween.Hash("position", new Vector3(spacing * (i - (list.Count - 1) / 2.0f), -0.6f, 0.5f), "time", 2, "delay", 0f, "islocal", true, "name", "itemmove"));
		}
	}

    /// <summary>
    /// Same layout with a chosen duration; 0 places the items at once.
    /// </summary>
    private void AdjustItemPositions(List<GameObject> list, float spacing, float time)
    {
        for (int i = 0; i < list.Count; i++)
        {
            GameObject item = list[i];
            iTween.StopByName(item, "itemmove");
            iTween.MoveTo(item, iTween.Hash("position", new Vector3(spacing * (i - (list.Count - 1) / 2.0f), -0.6f, 0.5f), "time", time, "delay", 0f, "islocal", true, "name", "itemmove"));
        }
    }

    public void AddCrack(GameObject crackProjectile)
    {
        // Parenting makes the local layout positions follow the player.
        crackProjectile.transform.parent = gameObject.transform;
        cracks.Add(crackProjectile);
        AdjustItemPositions(cracks, 0.2f);
    }

	public void AddHack(GameObject hackProjectile)
	{
		hackProjectile.transform.parent = gameObject.transform;
		hacks.Add(hackProjectile);
        AdjustItemPositions(hacks, 0.2f);
	}

    public void AddWorm(GameObject wormProjectile)
    {
        wormProjectile.transform.parent = gameObject.transform;
        worms.Add(wormProjectile);
        AdjustItemPositions(worms, 0.2f);
    }

	public void AddVirus(GameObject virusProjectile)
	{
        virusProjectile.transform.parent = gameObject.transform;
        viruses.Add(virusProjectile);
		AdjustItemPositions(viruses, 0.3f);
	}

	public void SpawnAndAddLogicBomb()
	{
		// The logic bomb spawns 3 units ahead and grows to item size, then is stored as a virus;
		// unlike calling AddVirus alone, this also raises virusesOwned.
		GameObject newLogicBomb = (GameObject)Instantiate(LogicBombPrefab, transform.position + transform.forward * 3, gameObject.transform.rotation);

        iTween.ScaleTo(newLogicBomb, iTween.Hash("scale", Vector3.one * 0.1f, "time", 1.5f, "name", "itemscale"));

        newLogicBomb.transform.parent = gameObject.transform;
		virusesOwned++;
        AddVirus(newLogicBomb);
	}

	private IEnumerator DestroyAfterDelay(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		yield return 0;
		Destroy(go);
	}

    public void GlitchOut(float delay, float fadeTime, float holdTime)
    {
        // With delay 1, fadeTime 2 and hold 3, the glitch ramps from 0 to 1 between t=1 and t=3
        // and the failure message appears at t=2. TurnOffGlitch then fades the screen to green and
        // volume to 0 from t=3, and the base scene loads at t=7.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", fadeTime, "delay", delay, "onupdate", "AdjustGlitchAmount", "easetype", iTween.EaseType.easeInQuad));
        StartCoroutine(TurnOffGlitch(delay + fadeTime, holdTime));
        StartCoroutine(ActivateSystemFailureMessage(delay + (fadeTime / 2)));
    }

    private void ChangeGlobalVolume(float volume)
    {
        // Called on each update of the volume tween; AudioListener.volume scales all audio.
        AudioListener.volume = volume;
    }

    private IEnumerator ActivateSystemFailureMessage(float delay)
    {
        yield return new WaitForSeconds(delay);
        SystemFailureMessage.SetActive(true);
    }

    private IEnumerator TurnOffGlitch(float delay, float hold)
    {
        yield return new WaitForSeconds(delay);
        CS.master.FadeInFullScreenColor(hold, Color.green);
        iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", hold, "onupdate", "ChangeGlobalVolume", "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(hold + 1);


        // Unused assets are released before the base scene is loaded.
        Resources.UnloadUnusedAssets();
        Application.LoadLevel("base");
    }

    public void AdjustGlitchAmount(float amount)
    {
        // Amount 0 disables both glitch effects and the distortion filter. Any other value enables
        // them, with distortion at 0.9 times the amount and glitch intensity at 4 times it, so 0.5
        // gives 0.45 and 2.
        if(amount == 0)
        {
            distortion.distortionLevel = 0;
            glitchLeft.intensity = 0;
            glitchRight.intensity = 0;


            glitchLeft.enabled = false;
            glitchRight.enabled = false;
            distortion.enabled = false;
        }
        else
        {
            glitchLeft.enabled = true;
            glitchRight.enabled = true;
            distortion.enabled = true;

            distortion.distortionLevel = amount * 0.9f;
            glitchLeft.intensity = amount * 4;
            glitchRight.intensity = amount * 4;
        }
    }



}

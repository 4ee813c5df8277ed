// The host's part: loads scene "base" and runs its frames from the commands typed on standard
// input, one a line: wait S, press KEY, hold KEY, release KEY, axis NAME V, look NAME [N], show.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Each simulated frame advances 1/30 s, so one second of waiting is 30 frames.
	/// </summary>
	public const float FrameTime = 1f / 30f;

	/// <summary>
	/// Reads commands until standard input ends; each line runs to completion before the next is
	/// read.
	/// </summary>
	public static void Main(string[] args)
	{
		Start(args);
		string line;
		while ((line = System.Console.ReadLine()) != null)
		{
			Run(line);
		}
	}

	/// <summary>
	/// The mode flags are set before the level loads so the scene's scripts see them from their
	/// first frame; flags match exactly and unknown ones are ignored.
	/// </summary>
	public static void Start(string[] flags)
	{
		List<string> set = new List<string>(flags);
		CS.demoTutorialMode = set.Contains("--demo");
		CS.singleCameraMode = set.Contains("--single-camera");
		CS.trailerMode = set.Contains("--trailer");
		CS.powerTestingMode = set.Contains("--power-testing");
		BaseScene.Register();
		Engine.LoadLevel("base");
	}

	public static void Run(string line)
	{
		// Spaces and tabs both separate words and empty entries are dropped, so a blank line does
		// nothing.
		string[] words = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
		KeyCode key = KeyCode.E;
		float number = 0f;
		if (words.Length == 0)
		{
			return;
		}
		// Numbers use the invariant culture, so "0.5" parses the same under any locale.
		if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			// Frames run = round(S / FrameTime): "wait 1" runs 30 frames, while "wait 0.01" rounds
			// 0.3 down to none.
			for (int i = 0; i < Mathf.RoundToInt(number / FrameTime); i++)
			{
				Engine.Frame(FrameTime);
			}
		}
		else if (words[0] == "press" && words.Length == 2 && System.Enum.TryParse(words[1], out key))
		{
			// The key is down for exactly one frame and then up, so actions Master reads with
			// GetKeyDown fire once; KEY is a KeyCode name such as JoystickButton0.
			Input.SetKey(key, true);
			Engine.Frame(FrameTime);
			Input.SetKey(key, false);
		}
		else if ((words[0] == "hold" || words[0] == "release") && words.Length == 2 && System.Enum.TryParse(words[1], out key))
		{
			// Only sets the key state; no frame runs until a later wait or press.
			Input.SetKey(key, words[0] == "hold");
		}
		else if (words[0] == "axis" && words.Length >= 3 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			// Every word between the command and the last is the axis name: "axis Mouse X 0.5"
			// sets "Mouse X" to 0.5.
			Input.SetAxis(string.Join(" ", words, 1, words.Length - 2), number);
		}
		else if (words[0] == "look" && words.Length >= 2)
		{
			// N counts from 1 and defaults to 1.
			Look(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
		}
		else if (words[0] == "show")
		{
			Show();
		}
		else
		{
			// Commands with the wrong word count or an unparsable value land here too.
			System.Console.WriteLine("unknown command: " + line);
		}
	}

	// Turns the view to the n-th active object of that name; clones count under the prefab's name.
	static void Look(string name, int n)
	{
		List<GameObject> found = Engine.Objects.FindAll(go => go.activeInHierarchy && (go.name == name || go.name == name + "(Clone)"));
		if (n < 1 || n > found.Count)
		{
			System.Console.WriteLine("nothing to look at: " + name + " " + n);
			return;
		}
		CS.player.transform.rotation = Quaternion.LookRotation(found[n - 1].transform.position - CS.master.pointer.transform.position);
	}

	/// <summary>
	/// Every node number in one call comes from the same tagged array, counting from 1, so the node
	/// lines, the current node and the looked-at node agree.
	/// </summary>
	static void Show()
	{
		Player p = CS.player;
		TutorialSequence tutorial = CS.master.tutorialSeq;
		Music music = CS.master.GetComponent<Music>();
		GameObject[] nodes = GameObject.FindGameObjectsWithTag("node");
		Print("layer {0}, money ${1:F1}k, store {2}, tutorial {3}, current node {4}", p.layer, p.money, CS.master.storeUI.open ? "open" : "closed", tutorial.demoTutorialEngaged ? tutorial.currentDemoPhase.ToString() : "off", p.currentNode == null ? "none" : Number(nodes, p.currentNode));
		Print("owned: exploits {0}, viruses {1}, worms {2}, cracks {3}; equipped {4}", p.hacksOwned, p.virusesOwned, p.wormsOwned, p.cracksOwned, p.equippedItem);
		Print("prices: exploit ${0:F1}k, virus ${1:F1}k, worm ${2:F1}k, crack ${3:F1}k", p.hackCost, p.virusCost, p.wormCost, p.crackCost);
		Print("music: {0}", music.currentMusic.isPlaying ? music.currentMusic.clip.name : "none");
		Transform pointer = CS.master.pointer.transform;
		RaycastHit hit;
		// Repeats Master's pointer raycast to report what is under the crosshair right now.
		string seen = Physics.Raycast(new Ray(pointer.position, pointer.forward), out hit) ? hit.collider.gameObject.name : "nothing";
		Node seenNode = seen == "nothing" ? null : hit.collider.gameObject.GetComponent<Node>();
		Print("view: yaw {0:F0}, pitch {1:F0}, {2} camera, crosshair {3}, highlight {4}, looking at {5}", p.transform.rotation.eulerAngles.y, p.transform.rotation.eulerAngles.x, p.SingleCameraContainer.activeSelf ? "single" : "VR", p.crosshair.gameObject.activeInHierarchy ? "shown" : "hidden", p.highlight.gameObject.activeInHierarchy ? "shown" : "hidden", seenNode != null ? "node " + Number(nodes, seenNode) : seen);
		// Sorted by character, so the counts print in order, for example "0 2, a 1".
		SortedDictionary<char, int> letters = new SortedDictionary<char, int>();
		foreach (GameObject go in Engine.Objects)
		{
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			if (text != null && text.text != "" && Visible(go))
			{
				Print("text {0}: {1}", go.name, text.text.Replace("\r", "").Replace("\n", " / "));
			}
			// Data view letters are clones of the letter prefab; each is counted under the
			// character whose plain or glow material it wears.
			if (go.name == p.dataView.LetterPrefab.name + "(Clone)" && go.activeInHierarchy)
			{
				foreach (KeyValuePair<char, Material> pair in CS.master.mats.DataViewMatDictionary)
				{
					if (go.renderer.sharedMaterial == pair.Value || go.renderer.sharedMaterial == CS.master.mats.DataViewGlowMatDictionary[pair.Key])
					{
						letters[pair.Key] = letters.ContainsKey(pair.Key) ? letters[pair.Key] + 1 : 1;
					}
				}
			}
		}
		List<string> counts = new List<string>();
		foreach (KeyValuePair<char, int> pair in letters)
		{
			counts.Add(pair.Key + " " + pair.Value);
		}
		Print("data view: {0}", p.dataView.gameObject.activeSelf ? string.Join(", ", counts) : "off");
		foreach (GameObject go in nodes)
		{
			Node n = go.GetComponent<Node>();
			List<string> neighbours = new List<string>();
			foreach (Node neighbour in n.neighbors)
			{
				neighbours.Add(Number(nodes, neighbour));
			}
			Print("node {0}: level {1}, security {2}, bounty ${3:F1}k{4}{5}{6}{7}{8}{9}{10}, neighbours {11}{12}", Number(nodes, n), n.level, n.security, n.bounty, n.captured ? ", captured" : "", n.alerted ? ", alerted" : "", n.iced ? ", iced" : "", n.internalFirewall ? ", internal firewall" : "", n.emittingFirewall ? ", emitting firewall" : "", n.firewalled ? ", firewalled" : "", n.fortified ? ", fortified" : "", string.Join(" ", neighbours), n.residentWorm != null ? ", resident worm" : "");
		}
	}

	// Active, and neither it nor a parent is scaled to nothing.
	static bool Visible(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			if (t.localScale == Vector3.zero)
			{
				return false;
			}
		}
		return go.activeInHierarchy;
	}

	static string Number(GameObject[] nodes, Node node)
	{
		// The node's 1-based position in the array; a node missing from it prints as 0.
		return (System.Array.IndexOf(nodes, node.gameObject) + 1).ToString();
	}

	static void Print(string format, params object[] values)
	{
		// The invariant culture prints decimals such as money as 12.5 rather than a locale's 12,5.
		System.Console.WriteLine(string.Format(CultureInfo.InvariantCulture, format, values));
	}
}

using UnityEngine;

/// <summary>
/// The start of the game. It sets the shared references, generates the level and, every frame,
/// counts the input lock down, casts the pointer's ray and turns the controller's buttons into the
/// player's actions.
/// </summary>
public class Master : MonoBehaviour
{
	public MatHandler mats;
	public TutorialSequence tutorialSeq;
	public StoreUI storeUI;
	public Puzzle puzzle;
	public LevelGen level;
	public Player player;
	public GameObject rightCam;
	public GameObject pointer;
	public GameObject fullScreenQuad;
	
	private void Awake ()
	{
		CS.master = this;
		CS.player = player;
	}
	
	private void Start ()
	{
		level.GenerateTestLevel();
		
		// Only acts in the demo tutorial.
		tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.Start);
	}
	
	private void Update ()
	{
		if (CS.lockTime > 0f)
		{
			CS.lockTime -= Time.deltaTime;
		}
		
		bool unlocked = CS.lockTime <= 0f;
		
		GameObject hoverObject = null;
		RaycastHit hit;
		
		if (Physics.Raycast(new Ray(pointer.transform.position, pointer.transform.forward), out hit))
		{
			hoverObject = hit.collider.gameObject;
		}
		
		Node hoverNode = hoverObject == null ? null : hoverObject.GetComponent<Node>();
		Node3 hoverNode3 = hoverObject == null ? null : hoverObject.GetComponent<Node3>();
		
		if (hoverNode != null && player.layer == CSLayer.Network)
		{
			player.highlight.ApplyHighlight(hoverNode);
		}
		else
		{
			player.highlight.NoHighlight();
		}
		
		bool select = unlocked && Input.GetKeyDown(KeyCode.JoystickButton0);
		
		storeUI.UpdateUI(hoverObject, select);
		
		if (!unlocked)
		{
			return;
		}
		
		// A: ends the welcome, enters the hovered node, or fires an exploit at the hovered Node3.
		if (select && tutorialSeq.demoTutorialEngaged && tutorialSeq.currentDemoPhase == DemoTutPhase.Welcome)
		{
			tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.Welcome);
		}
		else if (select && hoverNode != null && player.eligibleToEnterNodes())
		{
			player.MoveToNode(hoverNode);
		}
		else if (select && hoverNode3 != null && player.eligibleToFireHacks())
		{
			player.UseHackOn(hoverNode3);
		}
		
		// B: leaves the node.
		if (Input.GetKeyDown(KeyCode.JoystickButton1) && player.layer == CSLayer.Node)
		{
			player.ExitNode();
		}
		
		// X: opens or closes the store.
		if (Input.GetKeyDown(KeyCode.JoystickButton2) && player.layer == CSLayer.Network)
		{
			if (storeUI.open)
			{
				storeUI.CloseStore();
			}
			else
			{
				storeUI.OpenStore();
			}
		}
		
		// Y: uses the equipped virus, crack or worm on the hovered node.
		if (Input.GetKeyDown(KeyCode.JoystickButton3) && player.layer == CSLayer.Network && !storeUI.open && hoverNode != null)
		{
			if (player.equippedItem == ItemType.Virus)
			{
				player.UseVirusOn(hoverNode);
			}
			else if (player.equippedItem == ItemType.Crack)
			{
				player.UseCrackOn(hoverNode);
			}
			else if (player.equippedItem == ItemType.Worm)
			{
				player.UseWormOn(hoverNode);
			}
		}
		
		// LB: turns the data view on or off.
		if (Input.GetKeyDown(KeyCode.JoystickButton4))
		{
			if (player.dataView.gameObject.activeSelf)
			{
				player.TurnOffDataView();
			}
			else
			{
				player.TurnOnDataView();
			}
		}
	}
	
	/// <summary>
	/// Gives the object's renderer the material, fading from its current colour to the material's.
	/// </summary>
	public void TransitionToMaterial (GameObject go, Material mat, float time)
	{
		Color from = go.renderer.material.color;
		
		go.renderer.material = mat;
		go.renderer.material.color = from;
		
		iTween.ColorTo(go, iTween.Hash("color", mat.color, "time", time));
	}
	
	public void TransitionToClear (GameObject go, float time)
	{
		iTween.ColorTo(go, iTween.Hash("color", Color.clear, "time", time));
	}
	
	/// <summary>
	/// The full-screen quad fades in to the colour and then out again.
	/// </summary>
	public void FlashFullScreenColor (Color color, float fadeInTime, float fadeOutTime)
	{
		Color transparent = new Color(color.r, color.g, color.b, 0f);
		
		fullScreenQuad.renderer.material.color = transparent;
		
		iTween.ColorTo(fullScreenQuad, iTween.Hash("color", color, "time", fadeInTime));
		iTween.ColorTo(fullScreenQuad, iTween.Hash("color", transparent, "time", fadeOutTime, "delay", fadeInTime));
	}
	
	public void FadeInFullScreenColor (float time, Color color)
	{
		iTween.ColorTo(fullScreenQuad, iTween.Hash("color", color, "time", time));
	}
	
	/// <summary>
	/// Sent by tweens that shrink an object away.
	/// </summary>
	public void Deactivate (GameObject go)
	{
		go.SetActive(false);
	}
}

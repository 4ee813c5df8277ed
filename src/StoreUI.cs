/*
 * Runs an in-world store with four item categories (hack, virus, worm, crack) and a purchase
 * button. Start collapses every panel and parks one display object on each category background.
 * OpenStore faces the store along the pointer, fills the text from CS.player and scales the panels
 * in, and CloseStore scales them back out. While the store is open, UpdateUI takes the hovered
 * collider and a select flag. It fades the indicator colors, equips a category through the Select
 * methods and, when purchasesEnabled allows, buys one of the equipped kind, with purchasesEnabled
 * and the CurrentDisplay objects as the state shared by selecting, buying and drawing.
 */
using UnityEngine;
using System.Collections.Generic; 

public class StoreUI : MonoBehaviour
{
	/// <summary>
	/// Each prefab is instantiated in Start and again after each purchase of its kind, so that one
	/// copy always sits on the matching background.
	/// </summary>
	public GameObject VirusDisplayPrefab;
	public GameObject CrackDisplayPrefab;
	public GameObject HackDisplayPrefab;
	public GameObject WormDisplayPrefab;
	
	/// <summary>
	/// The display object now parented to each background. A purchase hands it to CS.player and
	/// replaces it with a fresh instance, so these references change after every purchase.
	/// </summary>
	public GameObject CurrentDisplayHack;
	public GameObject CurrentDisplayWorm;
	public GameObject CurrentDisplayVirus;
	public GameObject CurrentDisplayCrack;
	
	/// <summary>
	/// Start flattens this to zero Y scale, and OpenStore and CloseStore tween it between that flat
	/// scale and full scale.
	/// </summary>
	public GameObject Shell;
	
	public GameObject MainPanel;
	public GameObject VirusPanel;
	public GameObject CrackPanel;
	public GameObject HackPanel;
	public GameObject WormPanel;
	
	public GameObject DescriptionPanel;
	public GameObject FundsPanel;
	
	/// <summary>
	/// Start raises the render queue of each of these text meshes above the indicators so the text
	/// draws on top of them.
	/// </summary>
	public tk2dTextMesh FundsText;
    public tk2dTextMesh HackDetailText; 
	public tk2dTextMesh WormDetailText; 
	public tk2dTextMesh CrackDetailText; 
	public tk2dTextMesh VirusDetailText; 
	public tk2dTextMesh EquippedText;
    public tk2dTextMesh DescriptionText; 
    public tk2dTextMesh CostText;
	public tk2dTextMesh PurchaseText; 
	
	/// <summary>
	/// UpdateUI tints these: gray when available, the category hover color when hovered or
	/// equipped, and clear when disabled.
	/// </summary>
	public GameObject HackEnabledIndicator;
	public GameObject WormEnabledIndicator;
	public GameObject CrackEnabledIndicator;
	public GameObject VirusEnabledIndicator;
	public GameObject PurchaseEnabledIndicator;
	
	/// <summary>
	/// These fade toward white for the equipped category and toward clear for every other category.
	/// </summary>
	public GameObject HackSelectedIndicator;
	public GameObject WormSelectedIndicator;
	public GameObject CrackSelectedIndicator;
	public GameObject VirusSelectedIndicator;
	
	/// <summary>
	/// Start tints these once with the category hover color, and they serve as parents for the
	/// display objects.
	/// </summary>
	public GameObject HackBackground;
	public GameObject WormBackground;
	public GameObject CrackBackground;
	public GameObject VirusBackground;
	
	/// <summary>
	/// UpdateUI compares these by reference against its hover object, and only these five colliders
	/// trigger hover or select.
	/// </summary>
	public GameObject HackCollision;
	public GameObject WormCollision;
	public GameObject CrackCollision;
	public GameObject VirusCollision;
	public GameObject PurchaseCollision;
	
	/// <summary>
	/// OpenStore sets this and CloseStore clears it. While it is false, UpdateUI ignores hover
	/// targets and changes no colors or purchases. Because it is non-serialized, Unity neither
	/// saves it nor shows it in the inspector.
	/// </summary>
	[System.NonSerialized]
	public bool open = false; 
	
	/// <summary>
	/// These extra text meshes only get the render queue raise in Start.
	/// </summary>
	public List<tk2dTextMesh> miscTexts = new List<tk2dTextMesh>();

	/// <summary>
	/// Clear is fully transparent, so lerping toward it fades an indicator out instead of
	/// recoloring it.
	/// </summary>
	private Color disabledColor = Color.clear;
	private Color selectedColor = Color.white;
	private Color purchaseEnabledColor = new Color(0, 0.4f, 0.6f);
	private Color purchaseHoverColor = new Color(0, 0.8f, 1, 1);
	private Color hackEnabledColor = Color.gray;
	private Color hackHoverColor = new Color(0.9f, 0.1f, 1, 1);
	private Color virusEnabledColor = Color.gray;
	private Color virusHoverColor = new Color(1, 0.5f, 0, 1);
	private Color wormEnabledColor = Color.gray;
	private Color wormHoverColor = new Color(1, 0.1f, 0.1f, 1);
	private Color crackEnabledColor = Color.gray;
	private Color crackHoverColor = new Color(0.5f, 1, 0, 1);
	
	/// <summary>
	/// This gates the purchase button. It stays false until a Select or Purchase method compares
	/// funds with the equipped kind's cost. While it is false, hovering the button also plays no
	/// hover sound.
	/// </summary>
	private bool purchasesEnabled = false;
	private bool hacksEnabled = true;
	private bool wormsEnabled = true;
	private bool virusesEnabled = true;
	private bool cracksEnabled = true;
	/// <summary>
	/// UpdateUI recomputes these on every call, so they reflect only the latest hover object.
	/// </summary>
	private bool hacksHovering = false;
	private bool wormsHovering = false;
	private bool virusesHovering = false;
	private bool cracksHovering = false;
	private bool purchasesHovering = false;
	
	/// <summary>
	/// Hides the store at load by squashing the shell to zero height and every panel to zero scale,
	/// ready for OpenStore to grow them.
	/// </summary>
	void Start()
	{
		Shell.transform.localScale = new Vector3(1, 0, 1);
        FundsPanel.transform.localScale = Vector3.zero; 
		MainPanel.transform.localScale = Vector3.zero;
		VirusPanel.transform.localScale = Vector3.zero;
		CrackPanel.transform.localScale = Vector3.zero;
		HackPanel.transform.localScale = Vector3.zero;
		WormPanel.transform.localScale = Vector3.zero;
		DescriptionPanel.transform.localScale = Vector3.zero;

		// Each text gets the indicator's queue plus one, so Unity draws it after, and therefore
		// over, the indicator quads.
		FundsText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		HackDetailText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		WormDetailText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		CrackDetailText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		VirusDetailText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		EquippedText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		DescriptionText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		PurchaseText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 
		CostText.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1; 			
		
		foreach(tk2dTextMesh text in miscTexts){
			text.renderer.material.renderQueue = HackEnabledIndicator.renderer.material.renderQueue + 1;
		}
		
		
		// The backgrounds keep the hover color permanently, and only the indicators change color
		// later.
		HackBackground.renderer.material.color = hackHoverColor; 
		WormBackground.renderer.material.color = wormHoverColor; 
		CrackBackground.renderer.material.color = crackHoverColor; 
		VirusBackground.renderer.material.color = virusHoverColor; 
		
		// One display object per category is placed at its background's local origin, and a
		// zero-time tween named itemscale sets it to 0.3 scale at once.
		GameObject displayObj; 
		displayObj = (GameObject)Instantiate(HackDisplayPrefab); 					
		CurrentDisplayHack = displayObj;
		displayObj.transform.parent = HackBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0, "name", "itemscale")); 
				
		displayObj = (GameObject)Instantiate(VirusDisplayPrefab); 					
		CurrentDisplayVirus = displayObj; 
		displayObj.transform.parent = VirusBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0, "name", "itemscale")); 
		
		displayObj = (GameObject)Instantiate(CrackDisplayPrefab); 					
		CurrentDisplayCrack = displayObj; 
		displayObj.transform.parent = CrackBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0, "name", "itemscale")); 
				
		displayObj = (GameObject)Instantiate(WormDisplayPrefab); 					
		CurrentDisplayWorm = displayObj; 
		displayObj.transform.parent = WormBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0, "name", "itemscale")); 
	}
	
	
	
	/// <summary>
	/// Takes the collider under the pointer (or null) and whether select was pressed. wasHovering
	/// is captured before the flags are reset, so the hover sound plays only on the change from
	/// nothing hovered to something hovered. Moving straight from one button to another keeps both
	/// values true, so no sound plays.
	/// </summary>
	public void UpdateUI(GameObject hoverObject, bool selectInput)
	{
		bool wasHovering = hacksHovering || wormsHovering || virusesHovering || cracksHovering || (purchasesHovering && purchasesEnabled);
		// The flags are cleared even when the store is closed, so a closed store never keeps a
		// stale hover.
		hacksHovering = wormsHovering = virusesHovering = cracksHovering = purchasesHovering = false; 
		if(open && (hoverObject != null)){
			hacksHovering = (hoverObject == HackCollision);
			virusesHovering = (hoverObject == VirusCollision);
			wormsHovering = (hoverObject == WormCollision);
			cracksHovering = (hoverObject == CrackCollision);
			purchasesHovering = (hoverObject == PurchaseCollision);
		}
		// The purchase button counts as hovered only while purchases are enabled, so a disabled
		// button gives no hover sound.
		bool isHovering = hacksHovering || wormsHovering || virusesHovering || cracksHovering || (purchasesHovering && purchasesEnabled);
		
		if(isHovering && !wasHovering){
			CS.player.audio.MenuHoverSource.Play(); 
		}

		// Every Lerp below uses t = Time.deltaTime*10, which Color.Lerp clamps to 1. At 60 frames
		// per second t is about 0.17, so each call covers about a sixth of the remaining gap. At
		// 10 frames per second or slower, the color snaps straight to its target.
		if(open){			
			// The equipped category shows its selected indicator and hover color whatever the
			// hover state. Clicking it does nothing, because SelectHacks is only reached in the
			// else branch.
			if(CS.player.equippedItem == ItemType.Hack){
				HackSelectedIndicator.renderer.material.color = Color.Lerp(HackSelectedIndicator.renderer.material.color, selectedColor, Time.deltaTime*10); 				 
				HackEnabledIndicator.renderer.material.color = Color.Lerp(HackEnabledIndicator.renderer.material.color, hackHoverColor, Time.deltaTime*10);
			}
			else{
				HackSelectedIndicator.renderer.material.color = Color.Lerp(HackSelectedIndicator.renderer.material.color, disabledColor, Time.deltaTime*10);	
				if(!hacksEnabled){
					HackEnabledIndicator.renderer.material.color = Color.Lerp(HackEnabledIndicator.renderer.material.color, disabledColor, Time.deltaTime*10); 					
				}
				else{
					// Hovering with select pressed calls SelectHacks, which equips hacks and plays
					// the select sound.
					if(hacksHovering){
						HackEnabledIndicator.renderer.material.color = Color.Lerp(HackEnabledIndicator.renderer.material.color, hackHoverColor, Time.deltaTime*10); 
						if(selectInput){
							SelectHacks(true);
						}
					}
					else{				
						HackEnabledIndicator.renderer.material.color = Color.Lerp(HackEnabledIndicator.renderer.material.color, hackEnabledColor, Time.deltaTime*10); 
					}
				}
			}
			
			// Viruses follow the same three states as hacks: equipped, disabled, or enabled with
			// hover and select.
			if(CS.player.equippedItem == ItemType.Virus){
				VirusSelectedIndicator.renderer.material.color = Color.Lerp(VirusSelectedIndicator.renderer.material.color, selectedColor, Time.deltaTime*10); 
				VirusEnabledIndicator.renderer.material.color = Color.Lerp(VirusEnabledIndicator.renderer.material.color, virusHoverColor, Time.deltaTime*10);
			}
			else{
				VirusSelectedIndicator.renderer.material.color = Color.Lerp(VirusSelectedIndicator.renderer.material.color, disabledColor, Time.deltaTime*10);
				if(!virusesEnabled){
					VirusEnabledIndicator.renderer.material.color = Color.Lerp(VirusEnabledIndicator.renderer.material.color, disabledColor, Time.deltaTime*10); 					
				}
				else{
					if(virusesHovering){
						VirusEnabledIndicator.renderer.material.color = Color.Lerp(VirusEnabledIndicator.renderer.material.color, virusHoverColor, Time.deltaTime*10); 
						if(selectInput){
							SelectViruses(true);
						}					
					}
					else{
						VirusEnabledIndicator.renderer.material.color = Color.Lerp(VirusEnabledIndicator.renderer.material.color, virusEnabledColor, Time.deltaTime*10); 	
						
					}
				}
			}
			
			// Worms follow the same three-state pattern as hacks.
			if(CS.player.equippedItem == ItemType.Worm){
				WormSelectedIndicator.renderer.material.color = Color.Lerp(WormSelectedIndicator.renderer.material.color, selectedColor, Time.deltaTime*10); 
				WormEnabledIndicator.renderer.material.color = Color.Lerp(WormEnabledIndicator.renderer.material.color, wormHoverColor, Time.deltaTime*10);
			}
			else{
				WormSelectedIndicator.renderer.material.color = Color.Lerp(WormSelectedIndicator.renderer.material.color, disabledColor, Time.deltaTime*10);	
				if(!wormsEnabled){
					WormEnabledIndicator.renderer.material.color = Color.Lerp(WormEnabledIndicator.renderer.material.color, disabledColor, Time.deltaTime*10); 
				}
				else{
					if(wormsHovering){
						WormEnabledIndicator.renderer.material.color = Color.Lerp(WormEnabledIndicator.renderer.material.color, wormHoverColor, Time.deltaTime*10); 
						if(selectInput){
							SelectWorms(true);
						}						
					}
					else{
						WormEnabledIndicator.renderer.material.color = Color.Lerp(WormEnabledIndicator.renderer.material.color, wormEnabledColor, Time.deltaTime*10); 	
					}
				}
			}
			
			// Cracks follow the same three-state pattern as hacks.
			if(CS.player.equippedItem == ItemType.Crack){
				CrackSelectedIndicator.renderer.material.color = Color.Lerp(CrackSelectedIndicator.renderer.material.color, selectedColor, Time.deltaTime*10); 				 
				CrackEnabledIndicator.renderer.material.color = Color.Lerp(CrackEnabledIndicator.renderer.material.color, crackHoverColor, Time.deltaTime*10);
			}
			else{
				CrackSelectedIndicator.renderer.material.color = Color.Lerp(CrackSelectedIndicator.renderer.material.color, disabledColor, Time.deltaTime*10);	
				if(!cracksEnabled){
					CrackEnabledIndicator.renderer.material.color = Color.Lerp(CrackEnabledIndicator.renderer.material.color, disabledColor, Time.deltaTime*10); 					
				}
				else{
					if(cracksHovering){
						CrackEnabledIndicator.renderer.material.color = Color.Lerp(CrackEnabledIndicator.renderer.material.color, crackHoverColor, Time.deltaTime*10); 
						if(selectInput){
							SelectCracks(true);
						}											
					}
					else{				
						CrackEnabledIndicator.renderer.material.color = Color.Lerp(CrackEnabledIndicator.renderer.material.color, crackEnabledColor, Time.deltaTime*10); 	
					}
				}
			}
			
			// A disabled purchase fades both the button and its label to clear, which hides them.
			if(!purchasesEnabled){
				PurchaseEnabledIndicator.renderer.material.color = Color.Lerp(PurchaseEnabledIndicator.renderer.material.color, disabledColor, Time.deltaTime*10); 
				PurchaseText.color = Color.Lerp(PurchaseText.color, disabledColor, Time.deltaTime*10);
				PurchaseText.Commit(); 
			}
			else{
				if(purchasesHovering){
					PurchaseEnabledIndicator.renderer.material.color = Color.Lerp(PurchaseEnabledIndicator.renderer.material.color, purchaseHoverColor, Time.deltaTime*10); 
					// This always buys the equipped category, and if none of the four is equipped,
					// nothing is bought. Funds were checked when purchasesEnabled was last set,
					// not here.
					if(selectInput){
						if(CS.player.equippedItem == ItemType.Hack){
							PurchaseHack();
						}
						else if(CS.player.equippedItem == ItemType.Virus){
							PurchaseVirus();
						}
						else if(CS.player.equippedItem == ItemType.Worm){
							PurchaseWorm();
						}
						else if(CS.player.equippedItem == ItemType.Crack){
							PurchaseCrack();
						}
					}
					// The label fades to white whether or not the button is hovered, and only the
					// button color differs.
					PurchaseText.color = Color.Lerp(PurchaseText.color, Color.white, Time.deltaTime*10);
					PurchaseText.Commit(); 
				}
				else{
					PurchaseEnabledIndicator.renderer.material.color = Color.Lerp(PurchaseEnabledIndicator.renderer.material.color, purchaseEnabledColor, Time.deltaTime*10); 
					PurchaseText.color = Color.Lerp(PurchaseText.color, Color.white, Time.deltaTime*10);
					PurchaseText.Commit(); 
				}
			}
		}
	}
	
	
	/// <summary>
	/// Fills the funds text and all four detail texts from CS.player. OpenStore uses it only when
	/// none of the four categories is equipped. F1 keeps one decimal, so money of 12.34 shows as
	/// $12.3k.
	/// </summary>
	void InitPanels()
	{
		FundsText.text = "$" + CS.player.money.ToString("F1") + "k";
		FundsText.Commit();
				   
	    HackDetailText.text = "Owned: " + CS.player.hacksOwned + "\nCost: $" + CS.player.hackCost.ToString("F1") + "k"; 
 		HackDetailText.Commit(); 
		
		VirusDetailText.text = "Owned: " + CS.player.virusesOwned + "\nCost: $" + CS.player.virusCost.ToString("F1") + "k"; 
 		VirusDetailText.Commit(); 
		
		WormDetailText.text = "Owned: " + CS.player.wormsOwned + "\nCost: $" + CS.player.wormCost.ToString("F1") + "k"; 
 		WormDetailText.Commit(); 
		
		CrackDetailText.text = "Owned: " + CS.player.cracksOwned + "\nCost: $" + CS.player.crackCost.ToString("F1") + "k"; 
 		CrackDetailText.Commit(); 
	}
	
	void ClearSelections()
	{
		
	}
	
	
	/// <summary>
	/// Rewrites the shared equipped, description and cost texts for exploits and refreshes only the
	/// hack detail text. It then sets purchasesEnabled from current funds and equips hacks.
	/// OpenStore passes sound as false when restoring the selection, so only a click plays the
	/// select sound.
	/// </summary>
	void SelectHacks(bool sound)
	{
		ClearSelections(); 
	    EquippedText.text = CS.player.hacksOwned + " Exploit"; 
		// The label is plural unless the count is exactly one: 0 gives "0 Exploits", 1 gives "1
		// Exploit" and 2 gives "2 Exploits".
		if(CS.player.hacksOwned != 1){
			EquippedText.text += "s"; 
		}
 		EquippedText.Commit(); 

	    DescriptionText.text = "Exploits allow you to inject code into a server.\r\nThey are the basic tool of hacking.";  
 		DescriptionText.Commit(); 
		
		CostText.text = "New Exploit: $" + CS.player.hackCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
	    HackDetailText.text = "Owned: " + CS.player.hacksOwned + "\nCost: $" + CS.player.hackCost.ToString("F1") + "k"; 
 		HackDetailText.Commit(); 
		
		// For example, money of 3.0 and a hackCost of 2.0 enable buying. Money of 1.9 disables the
		// purchase button until the next select or purchase recomputes it.
		purchasesEnabled = (CS.player.money >= CS.player.hackCost); 
		CS.player.EquipItem(ItemType.Hack);
		
		if(sound){
			CS.player.audio.MenuSelectSource.Play(); 
		}
	}
	
	/// <summary>
	/// Follows the same steps as SelectHacks for viruses, except that the plural adds "es", so 2
	/// gives "2 Viruses".
	/// </summary>
	void SelectViruses(bool sound)
	{	
		ClearSelections(); 
		EquippedText.text = CS.player.virusesOwned + " Virus"; 
		if(CS.player.virusesOwned != 1){
			EquippedText.text += "es"; 
		}
 		EquippedText.Commit(); 
	
	    DescriptionText.text = "Viruses will spread through the network,\ncapturing all nodes without a firewall."; 
 		DescriptionText.Commit(); 
		
		CostText.text = "New Virus: $" + CS.player.virusCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
		VirusDetailText.text = "Owned: " + CS.player.virusesOwned + "\nCost: $" + CS.player.virusCost.ToString("F1") + "k"; 
 		VirusDetailText.Commit(); 
		
		purchasesEnabled = (CS.player.money >= CS.player.virusCost); 
		CS.player.EquipItem(ItemType.Virus);
		
		if(sound){
			CS.player.audio.MenuSelectSource.Play(); 
		}
	}
	
	
	/// <summary>
	/// Follows the same steps as SelectHacks, using the worm count, worm cost and worm detail text.
	/// </summary>
	void SelectWorms(bool sound)
	{
		ClearSelections(); 
		EquippedText.text = CS.player.wormsOwned + " Worm"; 
		if(CS.player.wormsOwned != 1){
			EquippedText.text += "s"; 
		}
 		EquippedText.Commit(); 

	    DescriptionText.text = "Worms are autonomous attack programs.\r\nYou can customize their AI algorithms.";  
 		DescriptionText.Commit(); 
		
		CostText.text = "New Worm: $" + CS.player.wormCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
		WormDetailText.text = "Owned: " + CS.player.wormsOwned + "\nCost: $" + CS.player.wormCost.ToString("F1") + "k"; 
 		WormDetailText.Commit(); 
		
		purchasesEnabled = (CS.player.money >= CS.player.wormCost); 
		CS.player.EquipItem(ItemType.Worm);
		
		if(sound){
			CS.player.audio.MenuSelectSource.Play(); 
		}
	}
	
	/// <summary>
	/// Follows the same steps as SelectHacks, using the crack count, crack cost and crack detail
	/// text.
	/// </summary>
	void SelectCracks(bool sound)
	{	
		ClearSelections(); 
		EquippedText.text = CS.player.cracksOwned + " Crack"; 
		if(CS.player.cracksOwned != 1){
			EquippedText.text += "s"; 
		}
 		EquippedText.Commit(); 
	
	    DescriptionText.text = "Cracks are simple net attacks that can break\nICE, weaken security, or disconnect servers."; 
 		DescriptionText.Commit(); 
		
		CostText.text = "New Crack: $" + CS.player.crackCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
		CrackDetailText.text = "Owned: " + CS.player.cracksOwned + "\nCost: $" + CS.player.crackCost.ToString("F1") + "k"; 
 		CrackDetailText.Commit(); 
		
		purchasesEnabled = (CS.player.money >= CS.player.crackCost); 
		CS.player.EquipItem(ItemType.Crack);
		
		if(sound){
			CS.player.audio.MenuSelectSource.Play(); 
		}
	}
		
		
	/// <summary>
	/// Reached only from UpdateUI while purchasesEnabled is true and hacks are equipped. It pays
	/// the current price, adds one exploit, raises the price and refreshes every text showing the
	/// hack count, price or funds. It then hands the displayed object to the player and grows a new
	/// one in its place.
	/// </summary>
	void PurchaseHack()
	{
		CS.player.money -= CS.player.hackCost; 
		++CS.player.hacksOwned; 
		// The price doubles per purchase. During the demo tutorial, a doubled price above 2.5
		// doubles again, and the result is capped at hackCostMax. For example, 2.0 becomes 4.0,
		// which is over 2.5 in the demo, so it becomes 8.0 and is then clamped to the max if that
		// is lower.
		CS.player.hackCost *= 2; 
		if(CS.master.tutorialSeq.demoTutorialEngaged && CS.player.hackCost > 2.5f){
			CS.player.hackCost *= 2; 
		}
		
		if(CS.player.hackCost > CS.player.hackCostMax){
			CS.player.hackCost = CS.player.hackCostMax; 
		}
		
		EquippedText.text = CS.player.hacksOwned + " Exploit"; 
		if(CS.player.hacksOwned != 1){
			EquippedText.text += "s"; 
		}
 		EquippedText.Commit(); 
				
		CostText.text = "New Exploit: $" + CS.player.hackCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
	    HackDetailText.text = "Owned: " + CS.player.hacksOwned + "\nCost: $" + CS.player.hackCost.ToString("F1") + "k"; 
 		HackDetailText.Commit(); 
		
		FundsText.text = "$" + CS.player.money.ToString("F1") + "k";
		FundsText.Commit();
		
		// This is recomputed against the new, higher price, so a second purchase needs funds for
		// that price.
		purchasesEnabled = (CS.player.money >= CS.player.hackCost); 
		
		// Unparenting keeps the object's world position while it shrinks to 0.1 over one second.
		// This frees the background slot for the replacement below.
		CurrentDisplayHack.transform.parent = null; 
		iTween.ScaleTo(CurrentDisplayHack, iTween.Hash("scale", Vector3.one*0.1f, "time", 1, "name", "itemscale")); 
		CS.player.AddHack(CurrentDisplayHack); 
		
		GameObject displayObj; 
		// A replacement is placed on the same background and grows to 0.3 scale over half a
		// second.
		displayObj = (GameObject)Instantiate(HackDisplayPrefab); 					
		CurrentDisplayHack = displayObj; 
		displayObj.transform.parent = HackBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0.5f, "name", "itemscale", "delay", 0.0f)); 
		
		// The tutorial event is registered on every purchase from the third exploit onward, not
		// just once.
		if(CS.player.hacksOwned >= 3){
			CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.PurchaseExploits); 
		}
		
		CS.player.audio.MenuSelectSource.Play(); 
	}
	
	/// <summary>
	/// Follows the same flow as PurchaseHack for viruses, without the extra demo-tutorial doubling.
	/// The price goes 1.0, 2.0, 4.0 and so on until virusCostMax caps it.
	/// </summary>
	void PurchaseVirus()
	{
		CS.player.money -= CS.player.virusCost; 
		++CS.player.virusesOwned; 
		CS.player.virusCost *= 2; 
		if(CS.player.virusCost > CS.player.virusCostMax){
			CS.player.virusCost = CS.player.virusCostMax; 
		}
		
		EquippedText.text = CS.player.virusesOwned + " Virus"; 
		if(CS.player.virusesOwned != 1){
			EquippedText.text += "es"; 
		}
 		EquippedText.Commit(); 
				
		CostText.text = "New Virus: $" + CS.player.virusCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
	    VirusDetailText.text = "Owned: " + CS.player.virusesOwned + "\nCost: $" + CS.player.virusCost.ToString("F1") + "k"; 
 		VirusDetailText.Commit(); 
		
		FundsText.text = "$" + CS.player.money.ToString("F1") + "k";
		FundsText.Commit();
		
		purchasesEnabled = (CS.player.money >= CS.player.virusCost); 
		
		CurrentDisplayVirus.transform.parent = null; 
		iTween.ScaleTo(CurrentDisplayVirus, iTween.Hash("scale", Vector3.one*0.1f, "time", 1, "name", "itemscale")); 
		CS.player.AddVirus(CurrentDisplayVirus); 
		
		GameObject displayObj; 
		displayObj = (GameObject)Instantiate(VirusDisplayPrefab); 					
		CurrentDisplayVirus = displayObj; 
		displayObj.transform.parent = VirusBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0.5f, "name", "itemscale", "delay", 0.0f)); 
		
		// Unlike exploits, the virus tutorial event is registered on every virus purchase,
		// starting with the first.
		CS.master.tutorialSeq.RegisterDemoTutorialEvent(DemoTutPhase.PurchaseVirus); 
				
		CS.player.audio.MenuSelectSource.Play(); 
	}
	
	/// <summary>
	/// Follows the same flow as PurchaseVirus for worms. The price doubles up to wormCostMax, and
	/// no tutorial event is registered.
	/// </summary>
	void PurchaseWorm()
	{
		CS.player.money -= CS.player.wormCost; 
		++CS.player.wormsOwned; 
		CS.player.wormCost *= 2; 
		if(CS.player.wormCost > CS.player.wormCostMax){
			CS.player.wormCost = CS.player.wormCostMax; 
		}
		
		EquippedText.text = CS.player.wormsOwned + " Worm"; 
		if(CS.player.wormsOwned != 1){
			EquippedText.text += "s"; 
		}
 		EquippedText.Commit(); 
				
		CostText.text = "New Worm: $" + CS.player.wormCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
	    WormDetailText.text = "Owned: " + CS.player.wormsOwned + "\nCost: $" + CS.player.wormCost.ToString("F1") + "k"; 
 		WormDetailText.Commit(); 
		
		FundsText.text = "$" + CS.player.money.ToString("F1") + "k";
		FundsText.Commit();
		
		purchasesEnabled = (CS.player.money >= CS.player.wormCost); 
		
		CurrentDisplayWorm.transform.parent = null; 
		iTween.ScaleTo(CurrentDisplayWorm, iTween.Hash("scale", Vector3.one*0.1f, "time", 1, "name", "itemscale")); 
		CS.player.AddWorm(CurrentDisplayWorm); 
		
		GameObject displayObj; 
		displayObj = (GameObject)Instantiate(WormDisplayPrefab); 					
		CurrentDisplayWorm = displayObj; 
		displayObj.transform.parent = WormBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0.5f, "name", "itemscale", "delay", 0.0f)); 
		
		CS.player.audio.MenuSelectSource.Play(); 
	}
	
	/// <summary>
	/// Follows the same flow as PurchaseWorm for cracks. The price doubles up to crackCostMax, and
	/// no tutorial event is registered.
	/// </summary>
	void PurchaseCrack()
	{
		CS.player.money -= CS.player.crackCost; 
		++CS.player.cracksOwned; 
		CS.player.crackCost *= 2; 
		if(CS.player.crackCost > CS.player.crackCostMax){
			CS.player.crackCost = CS.player.crackCostMax; 
		}
		
		EquippedText.text = CS.player.cracksOwned + " Crack"; 
		if(CS.player.cracksOwned != 1){
			EquippedText.text += "s"; 
		}
 		EquippedText.Commit(); 
				
		CostText.text = "New Crack: $" + CS.player.crackCost.ToString("F1") + "k";
 		CostText.Commit(); 
		
	    CrackDetailText.text = "Owned: " + CS.player.cracksOwned + "\nCost: $" + CS.player.crackCost.ToString("F1") + "k"; 
 		CrackDetailText.Commit(); 
		
		FundsText.text = "$" + CS.player.money.ToString("F1") + "k";
		FundsText.Commit();
		
		purchasesEnabled = (CS.player.money >= CS.player.crackCost); 
		
		CurrentDisplayCrack.transform.parent = null; 
		iTween.ScaleTo(CurrentDisplayCrack, iTween.Hash("scale", Vector3.one*0.1f, "time", 1, "name", "itemscale")); 
		CS.player.AddCrack(CurrentDisplayCrack); 
		
		GameObject displayObj; 
		displayObj = (GameObject)Instantiate(CrackDisplayPrefab); 					
		CurrentDisplayCrack = displayObj; 
		displayObj.transform.parent = CrackBackground.transform; 
		displayObj.transform.localPosition = Vector3.zero;
		iTween.ScaleTo(displayObj, iTween.Hash("scale", Vector3.one*0.3f, "time", 0.5f, "name", "itemscale", "delay", 0.0f)); 
		
		CS.player.audio.MenuSelectSource.Play(); 
	}
		
	
		
	/// <summary>
	/// The order matters. Indicators are reset to their resting colors first, so UpdateUI fades
	/// from a known state. Then the equipped category's Select method, called without sound, fills
	/// the shared texts and sets purchasesEnabled before open becomes true.
	/// </summary>
	public void OpenStore()
	{
		FundsText.text = "$" + CS.player.money.ToString("F1") + "k";
		FundsText.Commit();
		
		HackEnabledIndicator.renderer.material.color = hackEnabledColor;
		VirusEnabledIndicator.renderer.material.color = virusEnabledColor;
		WormEnabledIndicator.renderer.material.color = wormEnabledColor;
		CrackEnabledIndicator.renderer.material.color = crackEnabledColor;
		PurchaseEnabledIndicator.renderer.material.color = purchaseEnabledColor;
		
		HackSelectedIndicator.renderer.material.color = disabledColor;
		VirusSelectedIndicator.renderer.material.color = disabledColor;
		WormSelectedIndicator.renderer.material.color = disabledColor;
		CrackSelectedIndicator.renderer.material.color = disabledColor;

		// Only the equipped category's detail text is refreshed here, while the fallback
		// InitPanels fills all four.
		if(CS.player.equippedItem == ItemType.Hack){
			SelectHacks(false); 
		}
		else if(CS.player.equippedItem == ItemType.Virus){
			SelectViruses(false); 
		}
		else if(CS.player.equippedItem == ItemType.Worm){
			SelectWorms(false); 
		}
		else if(CS.player.equippedItem == ItemType.Crack){
			SelectCracks(false); 
		}
		else{
			InitPanels(); 
		}

		open = true;
		// The pointer's forward direction is flattened to the horizontal plane and added to the
		// player position. Subtracting the player position again in LookRotation leaves just that
		// flattened direction, and Vector3.up keeps the store upright.
		Vector3 pointerTarget = CS.master.pointer.transform.forward;
		pointerTarget.y = 0; 
		pointerTarget += CS.player.transform.position;
		Vector3 targetOffset = Vector3.zero; 
		// In single-camera mode, the store sits 0.75 units above the player position.
		if(CS.singleCameraMode){
			targetOffset = new Vector3(0.0f, 0.75f, 0.0f); 
		}
		

		transform.position = CS.player.transform.position + targetOffset;
		transform.rotation = Quaternion.LookRotation(pointerTarget - CS.player.transform.position, Vector3.up); 
		CS.player.crosshair.SetDist(1.0f, 0.5f, CrosshairTargetType.Store);
		
				
		// The shell unfolds first over 0.5 seconds, and the panels start 0.1 seconds later and
		// take 1 second.
		iTween.ScaleTo(Shell, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0)); 
		iTween.ScaleTo(FundsPanel, iTween.Hash("scale", Vector3.one, "time", 1, "delay", 0.1f)); 
		iTween.ScaleTo(MainPanel, iTween.Hash("scale", Vector3.one, "time", 1, "delay", 0.1f)); 
		iTween.ScaleTo(VirusPanel, iTween.Hash("scale", Vector3.one, "time", 1, "delay", 0.1f)); 
		iTween.ScaleTo(CrackPanel, iTween.Hash("scale", Vector3.one, "time", 1, "delay", 0.1f)); 
		iTween.ScaleTo(HackPanel, iTween.Hash("scale", Vector3.one, "time", 1, "delay", 0.1f)); 
		iTween.ScaleTo(WormPanel, iTween.Hash("scale", Vector3.one, "time", 1, "delay", 0.1f)); 
		iTween.ScaleTo(DescriptionPanel, iTween.Hash("scale", Vector3.one, "time", 1, "delay", 0.1f)); 
									   
		CS.player.audio.OpenMenuSource.Play();
		CS.LockInput(0.15f);
	}
	
	/// <summary>
	/// Clears open first, so UpdateUI stops reacting at once while the panels shrink linearly to
	/// zero in 0.2 seconds. The shell follows after 0.1 seconds, returning to the flattened (1,0,1)
	/// scale that Start set.
	/// </summary>
	public void CloseStore()
	{
		open = false;
		// The crosshair is handed back to node targeting at CS.networkCrosshairDist, undoing the
		// Store setting that OpenStore made.
		CS.player.crosshair.SetDist(CS.networkCrosshairDist, 0.5f, CrosshairTargetType.Nodes);

		iTween.ScaleTo(FundsPanel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear)); 
		iTween.ScaleTo(MainPanel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear)); 
		iTween.ScaleTo(VirusPanel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear)); 
		iTween.ScaleTo(CrackPanel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear)); 
		iTween.ScaleTo(HackPanel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear)); 
		iTween.ScaleTo(WormPanel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear)); 
		iTween.ScaleTo(DescriptionPanel, iTween.Hash("scale", Vector3.zero, "time", 0.2f, "easetype", iTween.EaseType.linear)); 
		iTween.ScaleTo(Shell, iTween.Hash("scale", new Vector3(1, 0, 1), "time", 0.2f, "delay", 0.1f, "easetype", iTween.EaseType.linear)); 
				
		CS.player.audio.CloseMenuSource.Play();
		CS.LockInput(0.30f);
	}
	
}

/*
 * Holds the shared materials used by nodes, links, packets, items and UI, and in Start gives each
 * one a fixed render queue so they draw in a set back-to-front order. It also builds the
 * character-to-material lookups used by the data view. Every material field and list entry must be
 * assigned before Start runs, or the first null stops the rest of the setup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatHandler : MonoBehaviour {
	public Material NodeOutlineMaskMat;
	public Material NodeInsideMaskMat;
	public Material NodeBaseMat;
	public Material NodeBaseShadingMat;
	public Material NodeBaseOutlineMat;
	public Material NodeBaseInsideMat;
	public Material NodeSecurityMat;
	public Material NodeSecurityEmittingMat;
	public Material NodeSecurityShadingMat;
	public Material NodeSecurityEmittingShadingMat;
	public Material NodeSecurityOutlineMat;
	public Material NodeSecurityInsideMat;
	public Material NodeHackMat;
	public Material NodeHackShadingMat;
	public Material NodeHackOutlineMat;
	public Material NodeHackInsideMat;
	public Material ShieldShadingMat;
	public Material ShieldShadingEmittingMat;
	public Material ShieldOutlineMaskMat;
    public Material ShieldOutlineMat;
    public Material ShieldOutlineEmittingMat;

    public Material NodeFortificationMat;

	public Material LinkBaseMat;
	public Material LinkSecurityMat;
	public Material LinkHackMat;
	public Material LinkSecurityEffectMat;
	public Material LinkHackEffectMat;
	public Material MoneyMat;
	public Material NodeParticleMat;
	public Material PacketMat;
	public Material PacketSecMat;
	public Material PacketHackMat;
	public Material PacketVirusMat;
	public Material IceMat;
	public Material LinkIceMat;

	public Material Link3Mat;
	public Material LinkHack3Mat;
	public Material LinkHack3TransitionMat1;
	public Material LinkHack3TransitionMat2;
	public Material VertBaseMat;
	public Material VertSecMat;
	public Material VertHackMat;
	public Material PuzzleCoreMat;
	public Material PuzzleCoreShellMat;
	public Material SystemFailureMat;

	public Material HackItemMat;
	public Material HackItemMat2;
	public Material VirusItemMat;
	public Material WormItemMat;
	public Material CrackItemMat;
	public Material NodeInsideMatFrame;
	public Material AgentMat;

	public Material SpriteMat;
	public Material SpritePlusMat;
	public Material HackSpriteMat;
	
	
	public Material UISpriteMat;
	/// <summary>
	/// Every material in these lists gets the same queue: backgrounds 3500, with UI materials drawn
	/// just after at 3501.
	/// </summary>
	public List<Material> UIbackgrounds = new List<Material>();
	public List<Material> UImats = new List<Material>();
	public Material FullScreenColorMat;
	
	public Material CrosshairMat;
	public Material HighlightMat;
	public Material HighlightMat2;
	public Material HighlightMat3;
	
	public Material Shield3Mat;


	public Material DataViewBackgroundMat;
	
	/// <summary>
	/// Parallel to DataViewMats and DataViewGlowMats by index; only the first character of each
	/// string is used as a key.
	/// </summary>
	public List<string> DataViewChars = new List<string>();
	public List<Material> DataViewMats = new List<Material>();
	public List<Material> DataViewGlowMats = new List<Material>();
	/// <summary>
	/// Filled in Start, so lookups made before Start find nothing.
	/// </summary>
	public Dictionary<char,Material> DataViewMatDictionary = new Dictionary<char, Material>();
	public Dictionary<char,Material> DataViewGlowMatDictionary = new Dictionary<char, Material>();
	
	public Material GridQuadMat;
	

	// Use this for initialization
	void Start () {

		// All queues are at or above 3000, in Unity's transparent range, where a lower value is
		// drawn first. Outlines and masks at 3050 to 3053 come first, then shading, bodies and
		// effects, the inner parts at 3400 and up, UI at 3500, and full-screen colour last at
		// 3700.
		NodeOutlineMaskMat.renderQueue = 3053;
		NodeInsideMaskMat.renderQueue = 3400;
		
		NodeBaseMat.renderQueue = 3200;
		NodeBaseShadingMat.renderQueue = 3160;
		NodeBaseOutlineMat.renderQueue = 3052;
		NodeBaseInsideMat.renderQueue = 3401;
		NodeSecurityMat.renderQueue = 3200;
		NodeSecurityEmittingMat.renderQueue = 3200;
		NodeSecurityShadingMat.renderQueue = 3160;
		NodeSecurityEmittingShadingMat.renderQueue = 3160;
		NodeSecurityOutlineMat.renderQueue = 3052;
		NodeSecurityInsideMat.renderQueue = 3401;
		NodeHackMat.renderQueue = 3200;
		NodeHackShadingMat.renderQueue = 3160;
		NodeHackOutlineMat.renderQueue = 3052;
		NodeHackInsideMat.renderQueue = 3401;
		ShieldShadingMat.renderQueue = 3280;
		ShieldShadingEmittingMat.renderQueue = 3280;
		ShieldOutlineMaskMat.renderQueue = 3051;
        // Shield outline at 3050 draws before its mask at 3051, then node outlines at 3052 and the
        // outline mask at 3053.
        ShieldOutlineMat.renderQueue = 3050;
		ShieldOutlineEmittingMat.renderQueue = 3050;

        NodeFortificationMat.renderQueue = 3260;


		LinkBaseMat.renderQueue = 3200;
		LinkSecurityMat.renderQueue = 3200;
		LinkHackMat.renderQueue = 3200;
		LinkSecurityEffectMat.renderQueue = 3220;
		LinkHackEffectMat.renderQueue = 3220;

		MoneyMat.renderQueue = 3160;
		NodeParticleMat.renderQueue = 3290;
		
		// Each packet type has its own queue, from 3300 to 3303, so overlapping packets layer
		// consistently by type.
		PacketMat.renderQueue = 3300;
		PacketSecMat.renderQueue = 3301;
		PacketHackMat.renderQueue = 3302;
		PacketVirusMat.renderQueue = 3303;

		IceMat.renderQueue = 3240;
		LinkIceMat.renderQueue = 3240;


		Link3Mat.renderQueue = 3420;
		LinkHack3Mat.renderQueue = 3421;
		LinkHack3TransitionMat1.renderQueue = 3421;
		LinkHack3TransitionMat2.renderQueue = 3421;

		VertBaseMat.renderQueue = 3440;
		VertSecMat.renderQueue = 3442;
		VertHackMat.renderQueue = 3441;

		PuzzleCoreMat.renderQueue = 3450;
		PuzzleCoreShellMat.renderQueue = 3450;

		SystemFailureMat.renderQueue = 3690;
		
		foreach(Material mat in UImats)
		{
			mat.renderQueue = 3501;
		}
		foreach(Material mat in UIbackgrounds)
		{
			mat.renderQueue = 3500;
		}

		HackItemMat.renderQueue = 3550;
		HackItemMat2.renderQueue = 3551;
		VirusItemMat.renderQueue = 3550;
		WormItemMat.renderQueue = 3550;
		CrackItemMat.renderQueue = 3550;
		NodeInsideMatFrame.renderQueue = 3401;
		SpriteMat.renderQueue = 3420;
		SpritePlusMat.renderQueue = 3421;
		HackSpriteMat.renderQueue = 3440;
		Shield3Mat.renderQueue = 3450;
		UISpriteMat.renderQueue = 3500;
		FullScreenColorMat.renderQueue = 3700;
		
		CrosshairMat.renderQueue = 3600;
		HighlightMat.renderQueue = 3490;
		HighlightMat2.renderQueue = 3490;
		HighlightMat3.renderQueue = 3490;

		// The grid draws at 3390, just before the node insides that start at 3400.
		GridQuadMat.renderQueue = 3390;
		
		DataViewBackgroundMat.renderQueue = 3500;

		// The loop runs over the character list, so each material list needs at least that many
		// entries.
		for(int ii = 0; ii < DataViewChars.Count; ii = ii + 1)
		{
			DataViewMats[ii].renderQueue = 3610;
			DataViewGlowMats[ii].renderQueue = 3610;
			// Dictionary.Add throws on a repeated first character, and an empty string throws on
			// index 0; either stops the remaining setup.
			DataViewMatDictionary.Add(DataViewChars[ii][0],DataViewMats[ii]);
			DataViewGlowMatDictionary.Add(DataViewChars[ii][0],DataViewGlowMats[ii]);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

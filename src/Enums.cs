/// <summary>
/// Named choices the game shares: item kinds the player owns or equips, the network and node
/// layers, crosshair targets, link and node display modes, the demo tutorial's phases, music kinds
/// and packet payloads.
/// </summary>
public enum ItemType
{
	None,
	Hack,
	Virus,
	Worm,
	Crack
}

public enum CSLayer
{
	Network,
	Node
}

public enum CrosshairTargetType
{
	Nodes,
	Node3s,
	HackVerts,
	Store
}

public enum LinkDisplayMode
{
	Base,
	Hack,
	Security,
	Ice
}

public enum NodeDisplayMode
{
	Base,
	Hack,
	InternalFirewall,
	EmittingFirewall
}

public enum DemoTutPhase
{
	Start,
	Welcome,
	EnterFirstNode,
	FireFirstHack,
	CaptureFirstNode,
	ExitFirstNode,
	PurchaseExploits,
	EnterSecondNode,
	FireSecondHack,
	FailSecondHack,
	CaptureSecondNode,
	ExitSecondNode,
	PurchaseVirus,
	FireVirus,
	FireLogicBomb,
	DestructoSequence,
	End
}

public enum MusicType
{
	Menu,
	Planning,
	Hacking
}

public enum PacketPayload
{
	None,
	SecIndicator,
	HackIndicator,
	Virus,
	DestructoVirus,
	Alert
}

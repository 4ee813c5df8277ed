using UnityEngine;

/// <summary>
/// Travels from one node's contact point to the next at a fixed speed, delivers its payload to the
/// target node on arrival and then waits, inactive, in the pool.
/// </summary>
public class Packet : MonoBehaviour
{
	[System.NonSerialized]
	public PacketPayload payload;
	[System.NonSerialized]
	public int id;
	[System.NonSerialized]
	public Node target;
	[System.NonSerialized]
	public Vector3 targetPoint;
	[System.NonSerialized]
	public Link link;
	[System.NonSerialized]
	public float destructionTime;
	
	private float speed = 4.0f;
	
	/// <summary>
	/// Packets share the payload's material, so a colour change on it shows on every such packet.
	/// </summary>
	public void SetPayload (PacketPayload newPayload)
	{
		payload = newPayload;
		
		if (payload == PacketPayload.SecIndicator || payload == PacketPayload.Alert)
		{
			renderer.sharedMaterial = CS.master.mats.PacketSecMat;
		}
		else if (payload == PacketPayload.HackIndicator)
		{
			renderer.sharedMaterial = CS.master.mats.PacketHackMat;
		}
		else if (payload == PacketPayload.Virus || payload == PacketPayload.DestructoVirus)
		{
			renderer.sharedMaterial = CS.master.mats.PacketVirusMat;
		}
		else
		{
			renderer.sharedMaterial = CS.master.mats.PacketMat;
		}
	}
	
	private void Update ()
	{
		Vector3 toTarget = targetPoint - transform.position;
		
		if (toTarget.magnitude > speed * Time.deltaTime)
		{
			transform.position += toTarget.normalized * speed * Time.deltaTime;
			return;
		}
		
		transform.position = targetPoint;
		
		// A target destroyed on the way gets nothing.
		if (target != null)
		{
			if (payload == PacketPayload.Virus)
			{
				target.PropagateVirus(id);
			}
			else if (payload == PacketPayload.DestructoVirus)
			{
				target.PropagateDestructoVirus(id, destructionTime);
			}
			else if (payload == PacketPayload.Alert)
			{
				target.PropagateAlert(id);
			}
		}
		
		gameObject.SetActive(false);
	}
}

using UnityEngine;

/// <summary>
/// A security element inside a node, which the highlight can wrap.
/// </summary>
public class Security3 : MonoBehaviour
{
}

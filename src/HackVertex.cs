using UnityEngine;

/// <summary>
/// A vertex of a hack path, which the highlight can wrap.
/// </summary>
public class HackVertex : MonoBehaviour
{
}

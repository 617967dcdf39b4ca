using UnityEngine;

/// <summary>
/// The game that owns a ragdoll; RagdollPartScript keeps a reference to it.
/// </summary>
public class RagdollGameController : MonoBehaviour
{
}

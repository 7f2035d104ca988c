/*
 * A component that runs in edit mode but defines no behaviour of its own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MeshCombiner : MonoBehaviour
{
}

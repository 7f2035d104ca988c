/*
 * Empty MonoBehaviour; the type exists only to be attachable to a scene object.
 */
using UnityEngine;

using SolriLio;
public class SatStoreKitEventListener : MonoBehaviour {
}

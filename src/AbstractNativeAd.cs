/*
 * Empty MonoBehaviour base for native ad components; declares no members.
 */
using UnityEngine;

public abstract class AbstractNativeAd : MonoBehaviour
{

}

/*
 * Native ad component that inherits AbstractNativeAd and adds nothing.
 */
using UnityEngine;

public class FacebookNativeAd : AbstractNativeAd
{

}

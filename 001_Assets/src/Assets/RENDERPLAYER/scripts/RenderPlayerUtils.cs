/*
 * Exposes a static check for Telrilia mode, read from the shared RenderPlayer.renderPlayer
 * instance.
 */
using UE = UnityEngine;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class RenderPlayerUtils : MonoBehaviour
{
	public RenderPlayerUtils() {
	}
	
	public static bool IsRunningInTelrilia()
	{
		return RenderPlayer.renderPlayer.GetTelriliaMode();
	}
	
		
	public virtual void Main()
	{
	}
}

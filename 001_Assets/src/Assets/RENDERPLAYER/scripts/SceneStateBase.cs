/*
 * Base component for scene state, where every lifecycle, state and JSON hook is an empty virtual
 * left for subclasses to override.
 */
using UE = UnityEngine;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class SceneStateBase : MonoBehaviour
{
	public LitJson.JsonData jsonData;
	
	public SceneStateBase() {
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void SetState()
	{
	}
	
	public virtual void ApplyState()
	{
	}
	
	public virtual void SetJson(string json)
	{
	}
	
	public virtual string GetJson()
	{
		return null;
	}
	
	public virtual void SetJson(LitJson.JsonData _jsonData)
	{
		// Stores the reference as given, while the string overload of SetJson leaves jsonData
		// unchanged.
		jsonData = _jsonData;
	}

}

using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class ThumbnailManager : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
	    
	}
}

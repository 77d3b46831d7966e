using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the image, slot index and fill amount for one heart slot; nothing here updates them.
/// </summary>
public class Heart : MonoBehaviour {

	public Image heartFill;
	public int idx;
	public float fillValue;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}

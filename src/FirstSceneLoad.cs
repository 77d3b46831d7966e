/*
 * Makes sure a GameManager exists as soon as this object wakes.
 */
using UnityEngine;

public class FirstSceneLoad : MonoBehaviour {
	void Awake()
	{
		GameManager.Instance.InitGameManager();
	}
}

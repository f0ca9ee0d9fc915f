/*
 * MonoBehaviour holding a pool name set in the Inspector and a private GameObject list, with the
 * MarchingBytes pool namespace imported.
 */
using System.Collections.Generic;
using MarchingBytes;
using UnityEngine;

public class Example : MonoBehaviour
{
	public string poolName;

	List<GameObject> goList = new List<GameObject>();

	// Create
	public void CreateFromPoolAction()
	{
		
	}

	// ReturnObject
	public void ReturnToPoolAction()
	{
		
	}
}

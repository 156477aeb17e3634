/*
 * Pairs mesh pieces to combine with the one material they share.
 */
using System.Collections.Generic;
using UnityEngine;

internal struct CombineInstanceAndMaterial {
	public List<CombineInstance> combineInstance;
	public Material material;
}

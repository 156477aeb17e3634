/*
 * Merges the meshes of active objects on layer 14 into one mesh per material name, parented under
 * this object. combine scans this object's hierarchy, or every Transform in the scene when
 * onlyChildren is false, and processStatic hides each usable renderer and files its mesh with a
 * transform relative to this object. Each combined object is named after its material, gets a
 * RenderOrder of 2001 when its key is "Colors", and is passed to didProduceMesh. destroyEmpty then
 * destroys every scanned layer-14 object.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// A UnityEvent carrying a GameObject, marked Serializable so it can be shown and wired in the
/// Inspector.
/// </summary>
[Serializable]
public class UnityEventWithGameObject: UnityEvent<GameObject> { }



public class CombineStatic: MonoBehaviour {	
	[SerializeField]
	bool combineOnStart;
	
	public bool onlyChildren = true;
	public bool destroyEmpty;
	public bool hideIfTooLow = true;
	public UnityEventWithGameObject didProduceMesh;
	public bool addRenderOrderComponent = true;
	
	void Start() {
		if(combineOnStart) {
			combine(onlyChildren);	
		}
	}

	public void combine(bool onlyChildren) {
		Transform[] transforms;
		if(onlyChildren) {
	    	transforms = GetComponentsInChildren<Transform>();
		}else{
			transforms = FindObjectsOfType<Transform>();
		}

		// Keys are material names, so different materials that share a name end up in one mesh
		// with the first material found.
		var dic = new Dictionary<String, CombineInstanceAndMaterial>();
		foreach(var t in transforms) {
			if(t.gameObject.activeSelf && t.gameObject.layer == 14) { // Static Geometry
			    var meshRenderer = t.GetComponent<MeshRenderer>();
			    if(meshRenderer) {
			        processStatic(meshRenderer, dic);
			    }
			}
		}
		
		foreach(var element in dic) {
			var go = new GameObject();
			var newMesh = new Mesh();
			newMesh.CombineMeshes(element.Value.combineInstance.ToArray());
			go.AddComponent<MeshFilter> ().sharedMesh = newMesh;
			go.AddComponent<MeshRenderer>().sharedMaterial = element.Value.material;
			go.transform.SetParent(transform, false);
			go.name = "Combined mesh for " + element.Value.material.name;

			if(element.Key == "Colors" && addRenderOrderComponent) {
				var ro = go.AddComponent<RenderOrder>();
				ro.order = 2001;
			}

			if(didProduceMesh != null) {
				didProduceMesh.Invoke(go);
			}
		}

		if(destroyEmpty) {
			foreach(var t in transforms) {
				if(t.gameObject.layer == 14) {
					// The check is only by layer, so inactive or skipped layer-14 objects are
					// destroyed too.
					Destroy(t.gameObject);
				}
			}
		}
	}
	
	void processStatic(Renderer r, Dictionary<String, CombineInstanceAndMaterial> ms) {
	    // Renderers with more than one material are left untouched and stay visible.
	    if(r.sharedMaterials.Length != 1)
	        return;
	    
	    if(hideIfTooLow) {
	        var pos = r.transform.position;
	        // Objects below y = -1 are hidden and left out of the combined mesh.
	        if(pos.y < -1) {
	            r.enabled = false;
	            return;
	        }
	    }
	    
	    CombineInstance combineInstance = new CombineInstance ();
		combineInstance.mesh = r.GetComponent<MeshFilter> ().sharedMesh;
		// Expressing each mesh in this object's local space lets the merged mesh line up once it
		// is parented here with SetParent(transform, false).
		combineInstance.transform = transform.worldToLocalMatrix * r.transform.localToWorldMatrix;
		
		if(combineInstance.mesh == null || r.sharedMaterial == null) {
			return;
		}

		var name = r.sharedMaterial.name;
		if(!ms.ContainsKey(name)) {
			var cm = new CombineInstanceAndMaterial ();
			cm.material = r.sharedMaterial;
			cm.combineInstance = new List<CombineInstance> ();
			ms [name] = cm;
		}
		
		ms[name].combineInstance.Add (combineInstance);
		// The source renderer is hidden only after its mesh has been queued, so nothing is drawn
		// twice.
		r.enabled = false;
	}
}

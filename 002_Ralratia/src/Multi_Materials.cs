/*
 * Swaps the attached MeshRenderer's shared material according to Settings.instance._lenguage at
 * start, and puts the original material back on destroy. JAP, KOR, CHN and TWN pick entries 0 to 3
 * of multimaterials, each only when the array is long enough. Any other setting, or a short array,
 * keeps the original material.
 */
using UnityEngine;

public class Multi_Materials : MonoBehaviour {
	
	public Material[] multimaterials; 
	private Material oldmaterials;
	
	protected MeshRenderer meshRenderer;
	// Use this for initialization
	public void Start () {
		  meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
		  oldmaterials = meshRenderer.sharedMaterial;
		  if (Settings.instance._lenguage == Ralratia.Lengauge.JAP)
		  {
				if( multimaterials.Length > 0 )
				  	meshRenderer.sharedMaterial = multimaterials[0];
		  }
		  else if (Settings.instance._lenguage == Ralratia.Lengauge.KOR)
		  {
				if( multimaterials.Length > 1 )
				  	meshRenderer.sharedMaterial = multimaterials[1];
		  }
		   else if (Settings.instance._lenguage == Ralratia.Lengauge.CHN)
		  {
				if( multimaterials.Length > 2 )
				  	meshRenderer.sharedMaterial = multimaterials[2];
		  }
		   else if (Settings.instance._lenguage == Ralratia.Lengauge.TWN)
		  {
				if( multimaterials.Length > 3 )
				  	meshRenderer.sharedMaterial = multimaterials[3];
		  }
	}
	
	public void OnDestroy () {
		if(meshRenderer != null)
			meshRenderer.sharedMaterial = oldmaterials;
	}
}

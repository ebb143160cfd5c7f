/*
 * Gives a skinned character its own copy of its mesh and then edits that copy: it stamps equipment
 * textures onto the material's main texture, hides or restores named vertex ranges, and shifts the
 * UVs of the "Head" range to switch facial expressions. Awake must run before any part or face
 * method, because it builds the mesh copy and fills the original and working vertex and UV arrays
 * those methods index into. MeshParts supplies the vertex ranges shared by the part and face
 * methods. Dummies holds attachment transforms that are looked up by name or index.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class Costume : MonoBehaviour
{
	[Serializable]
	public class CostumeTexture
	{
		/// <summary>
		/// Pixel offset where this texture's lower-left corner is written into the main texture;
		/// the components are truncated to int when used.
		/// </summary>
		public Vector2 _texPos;
		public Texture2D _texture;	
	}
	
	[Serializable]
	public class MeshPart
	{
		public string _name;
		/// <summary>
		/// The range covers _vertexStart up to but not including _vertexEnd, as used by every loop
		/// over it.
		/// </summary>
		public int _vertexStart;
		public int _vertexEnd;				
		
		public MeshPart(string name, int vertexStart, int vertexEnd)
		{
			_name = name;
			_vertexStart = vertexStart;
			_vertexEnd = vertexEnd;
		}
	}	
	
	public CostumeTexture Helmet;
	public CostumeTexture Armor;
	public CostumeTexture Weapon;
	public CostumeTexture Shield;
	
	public List<MeshPart> MeshParts;
	public List<Transform> Dummies;
    
    public Vector2 FaceBlinkOffset;
    public Vector2 FaceAttackOffset;
    public Vector2 FaceDamageOffset;
    public Vector2 FaceDieOffset;
    
    /// <summary>
    /// Stays -1 until Awake finds a part named "Head"; while it is -1, every face method returns
    /// without touching the UVs.
    /// </summary>
    private int _faceIndex = -1;
    /// <summary>
    /// The original arrays are never modified after Awake, and the working copies are what get
    /// pushed to the mesh.
    /// </summary>
    private Vector2[] _origUVs;
    private Vector2[] _uvs;

    private Vector3[] _origVertices;
    private Vector3[] _vectices;
    
    private Mesh _mesh;

    public void Apply()
    {
		// User Custom Texture를 만든다.
		Texture2D tex = GetComponent<SkinnedMeshRenderer>().sharedMaterial.mainTexture as Texture2D;
		
		bool isApply = false;
		
		if(Helmet._texture != null)
		{
			Color[] helmetColors = Helmet._texture.GetPixels();
			// Each piece overwrites a width-by-height block, and pieces are written in the order
			// Helmet, Armor, Weapon, Shield, so a later piece wins where two overlap.
			tex.SetPixels((int)Helmet._texPos.x, (int)Helmet._texPos.y, Helmet._texture.width, Helmet._texture.height, helmetColors);					
			isApply = true;
		}
		
		if(Armor._texture != null)
		{
			Color[] armorColors = Armor._texture.GetPixels();			
			tex.SetPixels((int)Armor._texPos.x, (int)Armor._texPos.y, Armor._texture.width, Armor._texture.height, armorColors);
			isApply = true;
		}
		
		if(Weapon._texture != null)
		{
			Color[] weaponColors = Weapon._texture.GetPixels();
			tex.SetPixels((int)Weapon._texPos.x, (int)Weapon._texPos.y, Weapon._texture.width, Weapon._texture.height, weaponColors);
			isApply = true;
		}		

		if(Shield._texture != null)
		{
			Color[] shieldColors = Shield._texture.GetPixels();
			tex.SetPixels((int)Shield._texPos.x, (int)Shield._texPos.y, Shield._texture.width, Shield._texture.height, shieldColors);
			isApply = true;
		}
		
		if(isApply)
		{
			// Uploads all pixel changes in one call, and is skipped when no piece had a texture.
			tex.Apply();
		}			
    }
	
	public int GetDummyIndexFromName(string name)
	{
		for(int i=0; i < Dummies.Count; i++)
		{
			if(Dummies[i].name == name)
				return i;
		}
		
		// Returns -1 when no dummy matches; passing that to DummyPosition or ParentizeDummy would
		// index out of range.
		return -1;
	}
	
	public Vector3 DummyPosition(int i)
	{
		Vector3 pos = Dummies[i].position;
		
		// Only x and y are scaled and z is kept; with a ratio of 0.5, a dummy at (4, 2, 3) gives
		// (2, 1, 3).
		pos.x *= Ralratia.MultiResolution.instance.OrigRatioHeight;
		pos.y *= Ralratia.MultiResolution.instance.OrigRatioHeight;
		
		return pos;
	}
	
	public void ParentizeDummy(int i, Transform child)
	{
		Transform dummy = Dummies[i];
		
		// The child is moved to the dummy before parenting, so it keeps that world position and
		// then follows the dummy.
		child.position = dummy.position;
		child.parent = dummy;
	}		

	public void ShowPart(string showPart)
	{
		foreach(var mesh in MeshParts)
		{
			if(mesh._name == showPart)
			{
				for(int i=mesh._vertexStart; i<mesh._vertexEnd; i++)
				{
					_vectices[i] = _origVertices[i];
				}
				
				// The whole working array is reassigned after each matching part, so all parts
				// sharing the name are handled.
				_mesh.vertices = _vectices;
			}
		}
	}
	
	public void HidePart(string hidePart)
	{
		foreach(var mesh in MeshParts)
		{
			if(mesh._name == hidePart)
			{
				for(int i=mesh._vertexStart; i<mesh._vertexEnd; i++)
				{
					// Collapsing the range to the origin makes its triangles zero-sized so they
					// are not drawn, and ShowPart restores them from the originals.
					_vectices[i] = Vector3.zero;
				}
				
				_mesh.vertices = _vectices;
			}
		}
	}

	public void FaceBlink()
	{
		if(_faceIndex == -1)
			return;
        
        for(int i=MeshParts[_faceIndex]._vertexStart; i<MeshParts[_faceIndex]._vertexEnd; i++)
        {
			// The offset is added to the original UVs, not the current ones, so expressions never
			// stack: an original (0.1, 0.2) with offset (0.25, 0) always gives (0.35, 0.2).
			_uvs[i] = _origUVs[i] + FaceBlinkOffset;
        }
        
        _mesh.uv = _uvs;
	}

	public void FaceNormal()
	{
		if(_faceIndex == -1)
			return;
        
        for(int i=MeshParts[_faceIndex]._vertexStart; i<MeshParts[_faceIndex]._vertexEnd; i++)
        {
			_uvs[i] = _origUVs[i];
        }
        
        _mesh.uv = _uvs;			
	}

	public void FaceAttack()
	{
		if(_faceIndex == -1)
			return;
        
        for(int i=MeshParts[_faceIndex]._vertexStart; i<MeshParts[_faceIndex]._vertexEnd; i++)
        {
			_uvs[i] = _origUVs[i] + FaceAttackOffset;
        }
        
        _mesh.uv = _uvs;			
	}

	public void FaceDamage()
	{
		if(_faceIndex == -1)
			return;
        
        for(int i=MeshParts[_faceIndex]._vertexStart; i<MeshParts[_faceIndex]._vertexEnd; i++)
        {
			_uvs[i] = _origUVs[i] + FaceDamageOffset;
        }
        
        _mesh.uv = _uvs;			
	}
	
	public void FaceDie()
	{
		if(_faceIndex == -1)
			return;
        
        for(int i=MeshParts[_faceIndex]._vertexStart; i<MeshParts[_faceIndex]._vertexEnd; i++)
        {
			_uvs[i] = _origUVs[i] + FaceDieOffset;
        }
        
        _mesh.uv = _uvs;			
	}	

    private void Awake()
    {
		// 하나의 mesh로 합쳐준다.(한번의 DrawCall로 끝낸다.)
		var meshFilter = GetComponent<SkinnedMeshRenderer>();
		
		CombineInstance[] combine = new CombineInstance[1];
		
		combine[0].mesh = meshFilter.sharedMesh;		
		combine[0].subMeshIndex = 0;
		
		// Replacing sharedMesh with a new mesh built from submesh 0 gives this instance its own
		// mesh, so later vertex and UV edits leave the imported asset unchanged.
		meshFilter.sharedMesh = new Mesh();

		meshFilter.sharedMesh.CombineMeshes(combine, false, false);
		
		// uvs
		_mesh = meshFilter.sharedMesh;
		
		// Mesh.uv and Mesh.vertices return copies, so the arrays are read once here and kept in
		// sync by hand afterwards.
		_origUVs = new Vector2[meshFilter.sharedMesh.uv.Length];
		_uvs = new Vector2[meshFilter.sharedMesh.uv.Length];
		
		_mesh.uv.CopyTo(_origUVs, 0);
		_mesh.uv.CopyTo(_uvs, 0);
		
		_origVertices = new Vector3[meshFilter.sharedMesh.vertices.Length];
		_vectices = new Vector3[meshFilter.sharedMesh.vertices.Length];
		
		_mesh.vertices.CopyTo(_origVertices, 0);
		_mesh.vertices.CopyTo(_vectices, 0);

		// faceMesh index
        for(int i=0; i<MeshParts.Count; i++)
        {
			// The first part named "Head" is used and any later one is ignored.
			if(MeshParts[i]._name == "Head")
			{
				_faceIndex = i;
				break;
			}
        }        
	}
    
    private void OnDestroy()
    {
		// Resets the face UVs, then destroys the per-instance mesh created in Awake, which would
		// otherwise not be freed.
		FaceNormal();
		Destroy(_mesh);
    }    
	
}

/*
 * Draws up to four drag lines in one shared mesh, where each slot owns eight vertices: a quad from
 * a start unit to an end point and a marker quad at that end. Callers fill a slot with
 * UpdateDragLineInfo, read its end with GetEndPos, and release it with EndDragLine or
 * ClearDragLine. Update redraws every active slot each unpaused frame, and frees an ended slot
 * only once its width animation has settled.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class DragLineManager : MonoBehaviour {
	public enum DragLineType { None, Dest, Character, Monster, DropItem, Line}; //드래그 라인 타입){ None- 없음, Dest- 이동경로, Character-캐릭터, Monster-몬스터, DropItem-드랍아이템, Line }
	/// <summary>
	/// Per-slot state: the start unit, an optional end unit to follow, the last free end point used
	/// when no unit is followed, the type, and whether the slot was asked to end.
	/// </summary>
	private class DragLineInfo {
		public Unit _start;
		public Unit _end;
		public Vector2 _lastPosition;
		public DragLineType _type;
		public bool _endLine;
		public DragLineInfo(Unit start, Unit end, Vector2 lastPosition, DragLineType type) {
			_start = start;
			_end = end;
			_lastPosition = lastPosition;
			_type = type;
			_endLine = false;
		}
	}

	private const float DestPointSizeX = 40f;
	private const float DestPointSizeY = 14f;
	private const float DragLineSizeX = 24f;
	private const float DragLineSizeY = 16f;
	private const float TexSizeX = 64f;
	private const float TexSizeY = 16f;

	public static DragLineManager instance;

	private MeshFilter meshFilter;
	private Mesh mesh;
	private Vector3[] vertices;
	private int[] faces;
	private Vector2[] uvs;
	private Color[] colors;

	/// <summary>
	/// Dirty flag set whenever vertices or colors change; Update copies both arrays into the mesh
	/// and clears it, since editing the arrays alone does not reach the mesh.
	/// </summary>
	private bool _updateMesh;

	public Color destMoveColor;
	public Color destCharacterColor;
	public Color destMonsterColor;
	public Color destDropItemColor;

	public float destMoveThickness = 5f;
	public float destCharacterThickness = 5f;
	public float destMonsterThickness = 5f;
	public float destDropItemThickness = 5f;
	public float destCircleScale = 3.5f;
	public float destCircleScaleAnim = 7f;

	public float destMoveScaleAnimThickness = 10f;
	public float destCharacterScaleAnimThickness = 10f;
	public float destMonsterScaleAnimThickness = 10f;
	public float destDropItemScaleAnimThickness = 10f;

	/// <summary>
	/// Current animated half-width per slot for each type; DrawDragLine lowers them toward the
	/// public rest values and clamps them exactly there, which lets Update test them with ==.
	/// </summary>
	private float[] _destMoveThickness = new float[4];
	private float[] _destCharacterThickness = new float[4];
	private float[] _destMonsterThickness = new float[4];
	private float[] _destDropItemThickness = new float[4];
	private float[] _destCircleScale = new float[4];

	private DragLineInfo[] _dragLineInfo = new DragLineInfo[4];

	void Awake()
	{
		instance = this;

		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter)); 
		meshFilter.sharedMesh = new Mesh();
		mesh = meshFilter.sharedMesh;

		// Slot i uses vertices i*8 to i*8+3 for the line quad and i*8+4 to i*8+7 for the end
		// marker; all start at the origin so nothing shows.
		vertices = new Vector3[32];

		for(int i = 0; i < 32; i++) {
			vertices[i] = new Vector3(0f, 0f, 0f);
		}

		mesh.vertices = vertices;

		faces = new int[48];

		// Each quad is two triangles over four corners, with 0 and 1 on one side and 2 and 3 on
		// the other; for quad 1 this gives 4,6,5 and 7,5,6.
		for(int i = 0; i < 8; i++) {
			faces[i * 6] = 4 * i + 0;
			faces[i * 6 + 1] = 4 * i + 2;
			faces[i * 6 + 2] = 4 * i + 1;

			faces[i * 6 + 3] = 4 * i + 3;
			faces[i * 6 + 4] = 4 * i + 1;
			faces[i * 6 + 5] = 4 * i + 2;
		}

		mesh.triangles = faces;

		uvs = new Vector2[32];

		// The line quad samples a strip on the right of the texture and the marker quad the region
		// on its left.
		for(int i = 0; i < 4; i++) {
			uvs[i * 8 + 0] = new Vector2(45f / 64f, 1f);
			uvs[i * 8 + 1] = new Vector2(0.95f, 1f);
			uvs[i * 8 + 2] = new Vector2(45f / 64f, 0f);
			uvs[i * 8 + 3] = new Vector2(0.95f, 0f);
			uvs[i * 8 + 4] = new Vector2(0f, 1f);
			uvs[i * 8 + 5] = new Vector2(39f / 64f, 1f);
			uvs[i * 8 + 6] = new Vector2(0f , 1f / 32f);
			uvs[i * 8 + 7] = new Vector2(39f / 64f, 1f / 32f);
		}

		mesh.uv = uvs;

		colors = new Color[32];

		for(int i = 0; i < 32; i++) {
			colors[i] = new Color(1f, 1f, 1f);
		}

		mesh.colors = colors;
		transform.localPosition = new Vector3(0f, 0f, 96f);

		for(int i = 0; i < 4; i++) {
			_dragLineInfo[i] = new DragLineInfo(null, null, Vector2.zero, DragLineType.None);
		}
	}

	void Update()
	{
		// While paused, lines neither move nor animate, and ended slots are not freed.
		if(GameManager.instance.GamePause == true) { return; }

		for(int i = 0; i < 4; i++) {
			DragLineInfo dragLineInfo = _dragLineInfo[i];

			if(dragLineInfo._type != DragLineType.None) {
				// Dest and DropItem, or any slot without an end unit, end at the stored point;
				// other types follow the end unit as it moves. _start must be non-null for any
				// active slot.
				if (dragLineInfo._type == DragLineType.Dest || dragLineInfo._type == DragLineType.DropItem || dragLineInfo._end == null) {
					Vector3 temp = DrawDragLine(i, dragLineInfo._start.Trans.localPosition, dragLineInfo._lastPosition, dragLineInfo._type);
					dragLineInfo._lastPosition = temp;
				} else {
					DrawDragLine(i, dragLineInfo._start.Trans.localPosition, dragLineInfo._end.Trans.localPosition, dragLineInfo._type);
				}

				// An ended slot is freed only once its width has reached the rest value, so a Dest
				// line first plays its shrink; a Line slot is freed at once. The draw above runs
				// first, so the frame that reaches rest also frees it.
				if(dragLineInfo._endLine == true) {
					if (
						dragLineInfo._type == DragLineType.None ||
						dragLineInfo._type == DragLineType.Line ||
						( dragLineInfo._type == DragLineType.Dest && _destMoveThickness[i] == destMoveThickness ) ||
						( dragLineInfo._type == DragLineType.Monster && _destMonsterThickness[i] == destMonsterThickness ) ||
						( dragLineInfo._type == DragLineType.Character && _destCharacterThickness[i] == destCharacterThickness ) ||
						( dragLineInfo._type == DragLineType.DropItem && _destDropItemThickness[i] == destDropItemThickness )
					) {
						// Zeroing all eight vertices collapses both quads to a point, hiding the
						// slot without rebuilding triangles.
						int startIndex = i * 8;

						for(int j = 0; j < 8; j++) {
							vertices[startIndex + j] = Vector3.zero;
						}

						_updateMesh = true;

						dragLineInfo._endLine = false;
						dragLineInfo._type = DragLineType.None;
					}
				}
			}
		}

		if (_updateMesh == true) {
			mesh.vertices = vertices;
			mesh.colors = colors;

			_updateMesh = false;
		}
	}

	/// <summary>
	/// Only retypes an active slot, and leaves the animated sizes untouched.
	/// </summary>
	public void ChangeDragLineType(int index, DragLineType type)
	{
		if(_dragLineInfo[index]._type != DragLineType.None) {
			_dragLineInfo[index]._type = type;
		}
	}

	private Vector3 DrawDragLine(int index, Vector3 startPos, Vector3 endPos, DragLineType type)
	{
		int startIndex = index * 8;

		// c is the unit perpendicular to the line in the XY plane: for a = (1,0,0),
		// Cross((0,0,-1), a) gives (0,-1,0). If start and end coincide, the direction is zero and
		// so is the width.
		Vector3 a = Vector3.Normalize(endPos - startPos);
		Vector3 b = new Vector3(0f, 0f, -1f);
		Vector3 c = Vector3.Cross(b, a);
		float temp = 0f;
		Color color = destMoveColor;

		// Each type shrinks its own width by (anim - rest) * 5 per second, so with 10 and 5 it
		// drops 25 per second and settles in 0.2 s. Dest and Line share the move width and keep
		// destMoveColor.
		switch(type) {
		    case DragLineType.Monster:
			    _destMonsterThickness[index] -= (destMonsterScaleAnimThickness - destMonsterThickness) * 5f * Time.deltaTime;
			    if(_destMonsterThickness[index] <= destMonsterThickness) {
				    _destMonsterThickness[index] = destMonsterThickness;
			    }
			    temp = _destMonsterThickness[index];
			    color = destMonsterColor;
			    break;
		    case DragLineType.Character:
			    _destCharacterThickness[index] -= (destCharacterScaleAnimThickness - destCharacterThickness) * 5f * Time.deltaTime;
			    if(_destCharacterThickness[index] <= destCharacterThickness) {
				    _destCharacterThickness[index] = destCharacterThickness;
			    }
			    temp = _destCharacterThickness[index];
			    color = destCharacterColor;
			    break;
		    case DragLineType.DropItem:
			    _destDropItemThickness[index] -= (destDropItemScaleAnimThickness - destDropItemThickness) * 5f * Time.deltaTime;
			    if(_destDropItemThickness[index] <= destDropItemThickness) {
				    _destDropItemThickness[index] = destDropItemThickness;
			    }
			    temp = _destDropItemThickness[index];
			    color = destDropItemColor;
			    break;
		    case DragLineType.Dest:
		    case DragLineType.Line:
			    _destMoveThickness[index] -= (destMoveScaleAnimThickness - destMoveThickness) * 5f * Time.deltaTime;
			    if(_destMoveThickness[index] <= destMoveThickness) {
				    _destMoveThickness[index] = destMoveThickness;
			    }
			    temp = _destMoveThickness[index];
			    break;
		}

		vertices[startIndex + 0] = startPos + (c * temp);
		vertices[startIndex + 1] = endPos + (c * temp);
		vertices[startIndex + 2] = startPos - (c * temp);
		vertices[startIndex + 3] = endPos - (c * temp);

		colors[startIndex + 0] = color;
		colors[startIndex + 1] = color;
		colors[startIndex + 2] = color;
		colors[startIndex + 3] = color;

		if(type != DragLineType.Line) {
			// The marker is DestPointSizeX by DestPointSizeY times the scale, centered 2 units
			// above the end at z 0; at scale 3.5 it is 140 by 49.
			_destCircleScale[index] -= (destCircleScaleAnim - destCircleScale) * 5f * Time.deltaTime;
			if(_destCircleScale[index] <= destCircleScale) {
				_destCircleScale[index] = destCircleScale;
			}
			vertices[startIndex + 4] = new Vector3(endPos.x - (DestPointSizeX / 2f * _destCircleScale[index]), (endPos.y + DestPointSizeY / 2f * _destCircleScale[index]) + 2f, 0f);
			vertices[startIndex + 5] = new Vector3(endPos.x + (DestPointSizeX / 2f * _destCircleScale[index]), (endPos.y + DestPointSizeY / 2f * _destCircleScale[index]) + 2f, 0f);
			vertices[startIndex + 6] = new Vector3(endPos.x - (DestPointSizeX / 2f * _destCircleScale[index]), (endPos.y - DestPointSizeY / 2f * _destCircleScale[index]) + 2f, 0f);
			vertices[startIndex + 7] = new Vector3(endPos.x + (DestPointSizeX / 2f * _destCircleScale[index]), (endPos.y - DestPointSizeY / 2f * _destCircleScale[index]) + 2f, 0f);

			colors[startIndex + 4] = color;
			colors[startIndex + 5] = color;
			colors[startIndex + 6] = color;
			colors[startIndex + 7] = color;
		} else {
			startIndex = index * 8 + 4;

			for(int i = 0; i < 4; i++) {
				vertices[startIndex + i] = Vector3.zero;
			}
		}
		
		_updateMesh = true;

		// endPos is returned unchanged; Update stores it back as the last position.
		return endPos;
	}

	public void UpdateDragLineInfo(int index, Unit start, Unit end, Vector2 position, DragLineType type)
	{
		// && binds before ||, so the target widths restart at their anim values when a Dest drag
		// switches to a unit or item target, or whenever the end unit changes.
		if (_dragLineInfo[index]._type == DragLineType.Dest && (type == DragLineType.Character || type == DragLineType.Monster || type == DragLineType.DropItem) || _dragLineInfo[index]._end != end) {
			_destCharacterThickness[index] = destCharacterScaleAnimThickness;
			_destMonsterThickness[index] = destMonsterScaleAnimThickness;
			_destDropItemThickness[index] = destDropItemScaleAnimThickness;
		}

		// A Dest drag shows its marker at rest size, with no shrink while dragging.
		if(type == DragLineType.Dest) {
			_destCircleScale[index] = destCircleScale;
		}

		_dragLineInfo[index]._start = start;
		_dragLineInfo[index]._end = end;
		_dragLineInfo[index]._lastPosition = position;
		_dragLineInfo[index]._type = type;

		_dragLineInfo[index]._endLine = false;

		// The clamped y replaces the stored point only for point-ended types; unit-followed types
		// keep the unclamped value stored above.
		if(position.y > GameManager.instance.LimitPosMaxY) {
			position.y = GameManager.instance.LimitPosMaxY;

			if (_dragLineInfo[index]._type == DragLineType.Dest || _dragLineInfo[index]._type == DragLineType.DropItem || _dragLineInfo[index]._type == DragLineType.None ) {
				_dragLineInfo[index]._lastPosition = position;
			}
		}
	}

	public Vector3 EndDragLine(int index)
	{
		// Ending a Dest line restarts its width and marker at the anim values, so Update shows
		// them shrink for 0.2 s before freeing the slot.
		if(_dragLineInfo[index]._type == DragLineType.Dest) {
			_destMoveThickness[index] = destMoveScaleAnimThickness;
			_destCircleScale[index] = destCircleScaleAnim;
		}

		// For a slot already None, Update never reads this flag; UpdateDragLineInfo clears it when
		// the slot is reused.
		_dragLineInfo[index]._endLine = true;

		Vector3 result;

		// Character and Monster return the end unit's position, so _end must be set for them.
		if (_dragLineInfo[index]._type == DragLineType.Dest || _dragLineInfo[index]._type == DragLineType.DropItem || _dragLineInfo[index]._type == DragLineType.None || _dragLineInfo[index]._type == DragLineType.Line) {
			result = _dragLineInfo[index]._lastPosition;
		} else {
			result = _dragLineInfo[index]._end.Trans.localPosition;
		}

		return result;
	}

	public Vector3 GetEndPos(int index)
	{
		Vector3 result;

		if (_dragLineInfo[index]._type == DragLineType.Dest || _dragLineInfo[index]._type == DragLineType.None || _dragLineInfo[index]._type == DragLineType.Line || _dragLineInfo[index]._type == DragLineType.DropItem) {
			result = _dragLineInfo[index]._lastPosition;
		} else {
			result = _dragLineInfo[index]._end.Trans.localPosition;
		}

		return result;
	}

	/// <summary>
	/// Ends all four slots; each then frees itself in Update once its animation settles.
	/// </summary>
	public void ClearDragLine()
	{
		EndDragLine(0);
		EndDragLine(1);
		EndDragLine(2);
		EndDragLine(3);
	}
}

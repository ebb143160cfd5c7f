/*
 * Moves an object toward a destination point one step per frame. The DestMovePos setter clamps a
 * character's destination into the play-area box and always zeroes z. Move is called every frame:
 * it speeds up, makes horizontal steps larger by ScreenRatio, and stops character and PvP units at
 * the borders. On arrival it snaps the object to the destination, resets the speed and returns
 * true. Awake sets the destination to the current position, so Move reports arrival until a new
 * destination is set.
 */
using UnityEngine;
using Ralratia;

public class UObject_Movable : UObject
{
    /// <summary>
    /// 이동 속도
    /// </summary>
    public float MoveSpd = default(float);
    /// <summary>
    /// 이동 가속도
    /// </summary>
    public int Accelerator = default(int);
    /// <summary>
    /// 목적 위치
    /// </summary>
    private Vector3 _destMovePos = default(Vector3);
    /// <summary>
    /// 좌표가 설정되었으면 true
    /// </summary>
    public bool MoveLimit = false;
    public bool Moving = false;

    public float DestDistance
    {
        get
        {
            return Vector3.Distance(_destMovePos, CurPos);
        }
    }

    public Vector3 DestMovePos
    {
        get
        {
            return _destMovePos;
        }
        set
        {
            _destMovePos = value;
            // Only characters are clamped here; PvP units are kept inside the limits by Move
            // instead.
            if (ObjectType == UOBJ_Type.Character)
            {
                if (_destMovePos.x < GameManager.instance.LimitPosMinX)
                {
                    _destMovePos.x = GameManager.instance.LimitPosMinX;
                }
                else if (_destMovePos.x > GameManager.instance.LimitPosMaxX)
                {
                    _destMovePos.x = GameManager.instance.LimitPosMaxX;
                }

                if (_destMovePos.y < GameManager.instance.LimitPosMinY)
                {
                    _destMovePos.y = GameManager.instance.LimitPosMinY;
                }
                else if (_destMovePos.y > GameManager.instance.LimitPosMaxY)
                {
                    _destMovePos.y = GameManager.instance.LimitPosMaxY;
                }
            }
            // z is dropped so that DestDistance and MoveDir, which use CurPos without z, measure
            // only in the x-y plane.
            _destMovePos.z = 0.0f;
        }
    }

    public Vector3 MoveDir
    {
        get
        {
            return (DestMovePos - CurPos).normalized;
        }
    }

    public Vector3 CurPos
    {
        get
        {
            return new Vector3(Trans.localPosition.x, Trans.localPosition.y, 0.0f);
        }
    }

    public Vector2 CurPos2D
    {
        get
        {
            return new Vector2(Trans.localPosition.x, Trans.localPosition.y);
        }
    }

    public float Speed
    {
        get;
        set;
    }

    public override void Awake()
    {
        base.Awake();
        DestMovePos = Trans.localPosition;
    }
	
    public override void Start()
    {
        base.Start();
		Speed = MoveSpd;
        MoveLimit = false;
	}

    // 목표 위치까지 이동합니다.
    // 목표 위치에 도착하면 true를 반환합니다.
    public virtual bool Move()
    {
		// Accelerator is added once per call, not scaled by deltaTime, so speed builds per frame;
		// it resets to MoveSpd on arrival.
		Speed += Accelerator;
		float dir_x = Vector3.Dot(MoveDir, new Vector3(1.0f, 0.0f, 0.0f));
		// dir_x is the horizontal share of the direction. With Speed 2 and ScreenRatio 0.5, a
		// purely horizontal step is 2 × 1.5 = 3 units per second, and a purely vertical one is 2
		// units per second.
		float moveValue = Speed * (1.0f + (MultiResolution.instance.ScreenRatio * Mathf.Abs(dir_x))) * Time.deltaTime;
        bool bCheckLimitPosX = false;
        bool bCheckLimitPosY = false;
        bool arrived = false;

        // When the remaining distance is no more than one step, the object counts as arrived and
        // is snapped to the destination.
        if (DestDistance > moveValue)
        {
            Vector3 rePos = Trans.localPosition + MoveDir * moveValue;
            if (ObjectType == UOBJ_Type.Character || ObjectType == UOBJ_Type.PvP)
            {
                // An axis that would cross a limit keeps its old coordinate, so the object slides
                // along the border on the other axis.
                if ((MoveDir.x < 0.0f && rePos.x <= GameManager.instance.LimitPosMinX)
                  || (MoveDir.x > 0.0f && rePos.x >= GameManager.instance.LimitPosMaxX))
                {
                    bCheckLimitPosX = true;
                    rePos.x = Trans.localPosition.x;
                }

                if ((MoveDir.y < 0.0f && rePos.y <= GameManager.instance.LimitPosMinY)
                  || (MoveDir.y > 0.0f && rePos.y >= GameManager.instance.LimitPosMaxY))
                {
                    bCheckLimitPosY = true;
                    rePos.y = Trans.localPosition.y;
                }
                Trans.localPosition = rePos;

                // When one axis is blocked, being within a step of the destination on the free
                // axis counts as arrival; otherwise the object could never get closer.
                if (((bCheckLimitPosX) && Mathf.Abs(Trans.localPosition.y - DestMovePos.y) < moveValue)
                    || ((bCheckLimitPosY) && Mathf.Abs(Trans.localPosition.x - DestMovePos.x) < moveValue))
                {
                    arrived = true;
                }
                else if (DestDistance < moveValue)
                {
                    arrived = true;
                }
            }
            else
            {	
				// Other object types keep their current z instead of taking the destination's zero
				// z.
				rePos.z = Trans.localPosition.z;
                Trans.localPosition = rePos;
                if (DestDistance < moveValue)
                {
                    arrived = true;
                }
            }
        }
        else
        {
            arrived = true;
        }

        if (arrived)
        {
            // The object is snapped to the destination with its own z kept.
            Vector3 destPpos = DestMovePos;
            destPpos.z = Trans.localPosition.z;
            Trans.localPosition = destPpos;
            Speed = MoveSpd;
        }

        return arrived;
    }

    /// <summary>
    /// Sets the sign of the x-scale to face the given x: negative when val is less than the current
    /// x, otherwise positive. The magnitude is kept, so a scale of 2 facing left becomes -2.
    /// </summary>
    public void SetScaleX(float val)
    {
        Vector3 scale = Trans.localScale;
        float dir = 1.0f;
        if (val < Trans.localPosition.x)
        {
            dir = -1.0f;
        }
        scale.x = Mathf.Abs(scale.x) * dir;

        Trans.localScale = scale;
    }
}

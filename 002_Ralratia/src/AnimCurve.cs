/*
 * Moves the object toward the clicked screen point on x and y. Any key press rebuilds one
 * AnimationCurve per axis from the current position to the target. A shared timer is restarted for
 * each move, and both curves are sampled at its time every frame while z stays unchanged.
 */
using UnityEngine;

public class AnimCurve : MonoBehaviour
{
    public AnimationCurve _animCurveX;
    public AnimationCurve _animCurveY;

    Timer _timer;

    // Use this for initialization
    void Start( )
	{
        _timer = new Timer( );
	}

	// Update is called once per frame
	void Update( )
	{
        if(Input.anyKeyDown)
        {
            Vector3 pos = Input.mousePosition;
            // Shifts the mouse position so the screen centre becomes the origin; on an 800×600
            // screen a click at (500, 400) becomes (100, 100).
            pos -= new Vector3( Screen.width * 0.5f, Screen.height * 0.5f, 0.0f );

            float distance = Vector3.Distance( transform.position, pos );
            float time = distance / 2000.0f;

            _animCurveX = new AnimationCurve( );
            _animCurveY = new AnimationCurve( );

            Keyframe sk = new Keyframe( 0, transform.position.x );
            _animCurveX.AddKey( sk );

            sk = new Keyframe( 0, transform.position.y );
            _animCurveY.AddKey( sk );

            Keyframe ek = new Keyframe( time, pos.x );
            // The end key's in-tangent is twice the average slope, so the curve arrives steeply:
            // moving x from 0 to 400 over 0.2 gives 400 / 0.1 = 4000.
            ek.inTangent = (pos.x - transform.position.x) / (time * 0.5f);
            _animCurveX.AddKey( ek );

            ek = new Keyframe( time, pos.y );
            ek.inTangent = (pos.y - transform.position.y) / (time * 0.5f);
            _animCurveY.AddKey( ek );

            _timer.Stop( );
            _timer.Start( );
        }

        Vector3 position = transform.position;
        position.x = _animCurveX.Evaluate( _timer.CurrentTime );
        position.y = _animCurveY.Evaluate( _timer.CurrentTime );
        transform.position = position;
	}
}

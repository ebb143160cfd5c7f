/*
 * Shows how many frames ran in each elapsed second in a GUIText, and is kept across scene loads.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	public GUIText text;

    private float _accumTime;
    private int _count;

    void Awake()
    {
    	DontDestroyOnLoad(this);
    }

	void Update ()
    {
    	_accumTime += Time.deltaTime;
    	_count++;
    	
        if( _accumTime > 1 )
        {
        	text.text = "FPS : " + _count;
        	
            // Subtracts one second instead of resetting to zero, so the remainder carries over.
            // For example, an accumulated 1.02 s carries 0.02 s into the next count.
            _accumTime--;
            _count = 0;
        }
    }
}

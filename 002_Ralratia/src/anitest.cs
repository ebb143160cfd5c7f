/*
 * Steps through a model's animation clips, one per click that hits this object's collider, and
 * matches the Costume's face and arrow part to the clip. ani counts clicks while index is the clip
 * in play; timed clips return to clip 0, timed from _Time, the last click.
 */
using UnityEngine;
using System.Collections.Generic;

public class anitest : MonoBehaviour {
	
	
	public GameObject Model;
	
	int ani;
	int index;
	
	List<string> animName = new List<string>();
	
	Animation Ani;
	
	Costume _costume;
	
	float _Time;
	bool show;
	
	// Use this for initialization
	void Start () {
		ani = 0;
		index = 0;
		Ani = Model.GetComponent<Animation>();
		foreach(AnimationState state in Ani)
		{
			animName.Add(state.name);	
		}
		
		_costume = Model.GetComponent<Costume>();
		
		
		_costume.HidePart("Arrow");
		
		Ani.PlayQueued(animName[index], QueueMode.PlayNow);
		
		show = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(	Input.GetButtonDown("Fire1")) {
			Ray screenTouch = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hitinfo;
			if(collider.Raycast(screenTouch, out hitinfo, 1000.0f)) {
				ani = ani + 1;
				index = ani;
				// Wraps to the first clip after the last: with 5 clips, a click at ani 4 makes it
				// 5, which resets both counters to 0.
				if(ani == Ani.GetClipCount()) {
					ani = 0;
					index = 0;
				}
				Ani.PlayQueued(animName[index], QueueMode.PlayNow);
				
				if(ani == 1) {
					_costume.ShowPart("Arrow");
				}
				
				_Time = Time.time;
				show = true;
			}
		}
		
		float time = Time.time - _Time;
		
		// Runs on one frame only because index is set to 0 at once; the first clip is queued after
		// the current one rather than started with PlayNow.
		if(animName[index] == "ani_damage_blending") {
			if(show) {
				_costume.FaceDamage();
				show = false;
			}
			index = 0;
			Ani.PlayQueued(animName[0]);
			
			
		}
		
		if(animName[index] == "ani_die" && show) {
			_costume.FaceDamage();
			show = false;
		}
		
		if(animName[index] == "ani_standup") {
			if(show) {
				_costume.FaceNormal();
				show = false;
			}
			else if(!show && Time.time - _Time > 1.0f) {
				index = 0;
				Ani.PlayQueued(animName[0], QueueMode.PlayNow);
			}
		}
		
		if(animName[index] == "ani_attack") {
			if(Time.time - _Time > 1.07f) {
				index = 0;
				Ani.PlayQueued(animName[0], QueueMode.PlayNow);
			}
			if(Time.time - _Time > 0.6f) {
				_costume.HidePart("Arrow");
			}
		}
		
		if(animName[index] == "ani_skill") {
			if(Time.time - _Time > 1.0f) {
				index = 0;
				Ani.PlayQueued(animName[0], QueueMode.PlayNow);
			}
		}
	}
}

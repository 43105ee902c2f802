/*
 * Records Time.time into _start_time when the component starts.
 */
using UnityEngine;

public class main_msg_ctrl : MonoBehaviour {
	float _start_time;
	
	void Start () {
		_start_time = Time.time;
	}
	
	
	void LateUpdate () {
	}
}

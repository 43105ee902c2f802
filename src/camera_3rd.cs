/*
 * Third-person camera that orbits a look-at point at distance _dist, pitch _angle and yaw _r,
 * recomputing its offset every LateUpdate. In Immediately mode the look-at point copies the
 * target's position each frame. In time_step mode it travels toward the target at a speed chosen
 * by distance, and once within 5 units it snaps and switches to Immediately. set_target picks both
 * the target and the mode.
 */
using UnityEngine;

public class camera_3rd : Singleton<camera_3rd> {

	public GameObject _target;

	Vector3 _pos;
	Vector3 _lookat;

	public enum move_mode {Immediately, time_step,};
	move_mode _mode = move_mode.Immediately;

	[Range(0, 500)]
	public float _dist = 270;
	[Range(0, 90)]
	public float _angle = 30;
	[Range(0, 360)]
	public float _r = 45;

	void Awake() {
		init();
	}

	void LateUpdate() {
		// 월드 포지션을 구하는 수식.
		Vector3 offset;
		offset.x = 0;
		offset.y = 0;
		offset.z = _dist;
		// Example: _angle 30, _r 0 and _dist 270 give an offset of about (0, 135, 233.8), which
		// places the camera above and behind the look-at point along +z.
		_pos = Quaternion.Euler(new Vector3(-_angle, -_r, 0)) * offset;

		if (_target != null) {
			if (_mode == move_mode.Immediately) {
				_lookat = _target.transform.position;
			}
			else {
				Vector3 d = _target.transform.position - _lookat;

				// 속도값 계산
				float[] dists = new float[5] { 300, 200, 120, 80, 30 };
				float[] speeds = new float[5] { 1000, 800, 500, 300, 200 };

				float speed = 200;
				// Speed tiers: over 300 units away moves at 1000 units/s, over 200 at 800, over
				// 120 at 500, over 80 at 300, otherwise 200. For example, 250 away moves about
				// 13.3 units per frame at 60 fps.
				if (d.magnitude > dists[0]) {
					speed = speeds[0];
				}
				else if (d.magnitude > dists[1]) {
					speed = speeds[1];
				}
				else if (d.magnitude > dists[2]) {
					speed = speeds[2];
				}
				else if (d.magnitude > dists[3]) {
					speed = speeds[3];
				}
				else {
					speed = speeds[4];
				}

				// 해당 위치에 도달했는가?
				if (d.magnitude < 5) {
					_lookat = _target.transform.position;
					_mode = move_mode.Immediately;
				}
				else {
					// 대상을 향해 이동...
					// 일정한 속도로 이동한다.
					Vector3 vel = d.normalized;
					_lookat += vel * speed * Time.deltaTime;
				}
			}
		}

		transform.position = _lookat + _pos;
		// A yaw of 180 - _r turns the camera back toward the look-at point, matching the direction
		// of the offset above.
		transform.rotation = Quaternion.Euler(new Vector3(_angle, 180 - _r, 0));
	}

	public void init() {
		_pos = transform.position;
		_pos.x = 0;
		_pos.z = 138;
		_lookat = Vector3.zero;
	}

	public void set_target(GameObject tar, move_mode mode = move_mode.Immediately) {
		_mode = mode;
		_target = tar;
	}

	/// <summary>
	/// Requires a target to be set; it snaps the look-at point without changing the mode.
	/// </summary>
	public void update_pos_force() {
		_lookat = _target.transform.position;
	}

}

using UnityEngine;

public class define {
	public enum scene {
		intro,
		login,
		/// <summary>
		/// Values follow declaration order: intro 0, login 1, max 2.
		/// </summary>
		max,
	}

	public const int dev_msg_count = 13;	// 화면에 출력할 로그 수.
	public const float net_connect_wait = 3;	// 네트웍 접속 대기시간(초)
}

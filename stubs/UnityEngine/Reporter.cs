// Stand-in for Reporter, the in-game log viewer (a renderer): nothing is drawn here; it only counts
// the frames it was asked to draw.
using UnityEngine;

public class Reporter : MonoBehaviour {
	public int drawn_frames;
	public void OnGUIDraw() { drawn_frames++; }
}

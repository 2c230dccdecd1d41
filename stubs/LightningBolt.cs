// Stand-in of the LightningBolt renderer effect that VisualEffect instantiates: it keeps the bolt's
// target, speed and scale and draws nothing.
using UnityEngine;

public class LightningBolt : MonoBehaviour {
	public Transform target;
	public float speed = 1f;
	public float scale = 1f;
}

using UnityEngine;

public class DepthTextureRender : MonoBehaviour
{
	public DepthTextureRender ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		// Camera.main needs a camera tagged MainCamera. This assignment replaces any other depth
		// modes.
		Camera.main.depthTextureMode = DepthTextureMode.Depth;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

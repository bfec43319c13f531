/*
 * Counts time since start; when a boneloaf object hits, it hides the glass, plays two particle
 * effects and turns gravity along z.
 */
using UnityEngine;

public class GlassBreak : MonoBehaviour {
	
	public ParticleSystem particleEffectA;
	public ParticleSystem particleEffectB;
	
	public float timer = 0;

	// Use this for initialization
	void Start () {
	
		// Restores downward gravity, which a break replaces.
		Physics.gravity = new Vector3(0.0f, -10, 0.0F);
	
	}

	
	// Update is called once per frame
	void Update () {
	
		timer += Time.deltaTime;
	
	}
	
	void OnCollisionEnter(Collision collision) {
		
		if(collision.transform.root.name == "boneloaf"){
 			collider.enabled = false;
			transform.renderer.enabled = false;
			particleEffectA.Play();
			particleEffectB.Play();
			Physics.gravity = new Vector3(0.0f, 0.0f, 5.0F);
			// Logs seconds elapsed before the hit.
			Debug.Log(timer);
			
		}
	
	}
}

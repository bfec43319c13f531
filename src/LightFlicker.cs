/*
 * Each frame, every light object gets a random brightness from 0 to 1. It becomes the object's
 * material alpha and, times 8, the intensity of the light at the same index in lightEmitter.
 */
using UnityEngine;

public class LightFlicker : MonoBehaviour {

    public GameObject[] lightObject;
    public Light[] lightEmitter;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (lightObject != null)
        {
            for (int i = 0; i < lightObject.Length; i++)
            {
                float intensity = Random.Range(0, 1.0f);

                Color colorVariable = new Color(lightObject[i].renderer.material.color.r, lightObject[i].renderer.material.color.g, lightObject[i].renderer.material.color.b, intensity);

                lightObject[i].renderer.material.color = colorVariable;

                // A brightness of 0.25 gives intensity 2; lightEmitter needs at least as many
                // entries as lightObject.
                lightEmitter[i].intensity = intensity * 8;
            }
        }
	}
}

/*
 * Link label that opens its url when clicked; with an empty url, the label text is cleared and
 * clicks do nothing.
 */
using UnityEngine;

public class Website : MonoBehaviour {
	
	public string url;
	
	void Start () {
		if (url == string.Empty) {
			GetComponent<TextMesh>().text = string.Empty;
		}
	}
	
	void OnMouseEnter () {
		transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}
	
	void OnMouseExit () {
		transform.localScale = new Vector3(1, 1, 1);
	}
	
	void OnMouseUpAsButton () {
		if (url != string.Empty) {
			Application.OpenURL(url);
		}
	}
}

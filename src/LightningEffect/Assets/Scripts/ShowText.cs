/*
 * Shows the text object while a collider tagged "Player" is inside this trigger and hides it when
 * that collider leaves.
 */
using UnityEngine;
[System.Serializable]
public class ShowText : MonoBehaviour{

public GameObject text;
	
public void Start() {
	text.SetActive(false);//sets false to start with
}
public void OnTriggerEnter(Collider other) {
    if (other.gameObject.tag == "Player") {
      text.SetActive(true);
    }
    		
}

public void OnTriggerExit(Collider other) {
    if (other.gameObject.tag == "Player") {
      text.SetActive(false);
      // Removing this component ends its trigger callbacks, so the text appears only on the first
      // visit.
      Destroy(this);
    }
}

public void Update() {
}

}

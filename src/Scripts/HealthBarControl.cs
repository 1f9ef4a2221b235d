using UnityEngine;
using UnityEngine.UI;

// On the health bar prefabs, parented to a car: shows the car's health by the x scale of its child
// "bar" (and the fill of an Image, if it has one), faces the camera, hides itself a while after
// the last change when autoHide is on, and grows with the camera distance when distanceScaling is on.
public class HealthBarControl : MonoBehaviour {

	public bool autoHide = true;
	public bool distanceScaling = false;

	//seconds the bar stays after a change of health (autoHide)
	public float showTime = 3f;
	//camera distance at which the bar has its own size (distanceScaling)
	public float scalingDistance = 20f;
	public float maxScale = 6f;

	BaseCarControl car;
	Transform bar;
	Image fillImage;
	Transform mainCamera;
	GameObject[] parts = new GameObject[0];
	Vector3 baseScale;
	Vector3 barScale;
	float shownHealth = -1;
	float hideTime = 0;
	bool visible = true;

	void Start () {
		Transform t = transform.parent;
		while(t != null && car == null){
			car = t.GetComponent<BaseCarControl>();
			t = t.parent;
		}
		bar = transform.FindChild("bar");
		if(bar)
			barScale = bar.localScale;
		fillImage = GetComponentInChildren<Image>();
		baseScale = transform.localScale;
		parts = new GameObject[transform.childCount];
		for(int i = 0; i < parts.Length; i++)
			parts[i] = transform.GetChild(i).gameObject;
		GameObject cam = GameObject.FindGameObjectWithTag("MainCamera");
		if(cam)
			mainCamera = cam.transform;
		if(autoHide)
			setVisible(false);
	}

	void LateUpdate () {
		if(car == null)
			return;

		float health = Mathf.Clamp01(car.health);
		if(health != shownHealth){
			if(shownHealth >= 0 || !autoHide)
				hideTime = Time.time + showTime;
			shownHealth = health;
			if(bar)
				bar.localScale = new Vector3(barScale.x * health, barScale.y, barScale.z);
			if(fillImage)
				fillImage.fillAmount = health;
		}

		if(autoHide)
			setVisible(Time.time < hideTime);
		else
			setVisible(true);

		if(mainCamera){
			transform.rotation = mainCamera.rotation;
			if(distanceScaling){
				float d = Vector3.Distance(transform.position, mainCamera.position);
				transform.localScale = baseScale * Mathf.Clamp(d / scalingDistance, 1f, maxScale);
			}
		}
	}

	void setVisible (bool show) {
		if(visible == show)
			return;
		visible = show;
		foreach(GameObject p in parts){
			if(p)
				p.SetActive(show);
		}
	}
}

/*
 * Renders a one-frame snapshot of each passed object through a dedicated camera, then hides that
 * object. The holder destroys itself two seconds after Awake.
 */
using UnityEngine;

public class PreloadControl : MonoBehaviour
{
    public Camera preloadCamera;

	// Use this for initialization
	void Awake()
    {
        Destroy(gameObject, 2);
	}
	
    public void PreLoadObject(GameObject obj)
    {
        SnapshotObject(obj);
    }

    void SnapshotObject(GameObject obj)
    {
        Vector3 pos = obj.transform.position;
        // The camera sits 5 units toward -Z from the object and faces it.
        pos += Vector3.back * 5;
        preloadCamera.transform.position = pos;
        preloadCamera.transform.LookAt(obj.transform.position);
        preloadCamera.Render();

        obj.SetActive(false);
    }
}

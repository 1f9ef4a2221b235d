/*
 * Alternates one static active light group shared by all instances: the first switch comes one
 * second after Start, then the group flips every signTime seconds.
 */
using UnityEngine;

public class TrafficLightControl : MonoBehaviour {

    public enum TrafficLightGroup
    {
        GROUP1,
        GROUP2
    }

    public static TrafficLightGroup currentActiveGroup = TrafficLightGroup.GROUP1;
    public float signTime = 5f;

	// Use this for initialization
	void Start () {
        Invoke("changeActiveGroup", 1f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void changeActiveGroup()
    {
        switch(currentActiveGroup)
        {
            case TrafficLightGroup.GROUP1:
                currentActiveGroup = TrafficLightGroup.GROUP2;
                break;
            case TrafficLightGroup.GROUP2:
                currentActiveGroup = TrafficLightGroup.GROUP1;
                break;
        }
        // Rescheduling itself keeps the cycle going; each instance runs its own timer on the same
        // static value.
        Invoke("changeActiveGroup", signTime);
    }
}
